/*
 * Declares an empty serializable class with no members.
 */
using System;


[Serializable]
public class MBT1220
{
}
