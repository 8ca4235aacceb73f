/*
 * Holds an error code, an act_user value and a ReceivingReport string, all as public fields.
 */
using System;

[Serializable]
public class MBT3110
{
	public int error;
	public int act_user;
	public string ReceivingReport;
}
