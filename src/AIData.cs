/*
 * Serializable record pairing an AI_ACT with a label and five integer arguments.
 */
using System;

[Serializable]
public class AIData
{
	public AIData()
	{
	}

	public int			label;
	public AI_ACT		act;
	public int			arg1;
	public int			arg2;
	public int			arg3;
	public int			arg4;
	public int			arg5;
}
