// The program's start: builds the boot scene and runs the engine stand-in's frame loop, taking the player's commands from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		BootScene.Build();
		HostConsole.Run(Console.In, Console.Out);
	}
}
