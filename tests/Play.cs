using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scene with its own commands, as a player types them.
/// </summary>
static class Play
{
	public static GlobalInfo Info { get { return GlobalInfo.MainGameInfo; } }

	public static Example Mission(int mission, params string[] commands)
	{
		Example example = new Example(mission);
		Run(example, commands);
		return example;
	}

	/// <summary>
	/// The mission with its briefing skipped by a tap.
	/// </summary>
	public static Example Playing(int mission, params string[] commands)
	{
		return Mission(mission, ["wait 0.1", "tap", "wait 0.1", .. commands]);
	}

	/// <summary>
	/// Runs the commands and returns what the stand-ins printed meanwhile.
	/// </summary>
	public static string Run(Example example, params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			foreach(string command in commands)
			{
				Assert.True(example.Run(command), command);
			}
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	/// <summary>
	/// Two grenade hits on every soldier of the mission, as an explosion sends them.
	/// </summary>
	public static void KillAll(Example example)
	{
		foreach(AIBehaviour soldier in example.soldiers)
		{
			soldier.SendMessage("OnGrenadeAttacked", SendMessageOptions.DontRequireReceiver);
			soldier.SendMessage("OnGrenadeAttacked", SendMessageOptions.DontRequireReceiver);
		}
	}
}
