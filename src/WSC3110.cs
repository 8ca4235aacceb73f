/*
 * Declares an empty serializable WSC3110 class with no members.
 */
using System;


[Serializable]
public class WSC3110
{
}
