// The start: does the engine's part. It sets the paths and the server address, builds the scenes and
// prefabs in code, loads the first scene, then reads commands one a line and runs frames.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Main", save = "save", assets = "src", server = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--save": save = args[++i]; break;
			case "--assets": assets = args[++i]; break;
			case "--server": server = args[++i]; break;
			default: scene = args[i]; break;
			}
		}
		Host.paced = true;
		Host.Start(scene, save, assets, server);
		string line;
		while (!UnityEngine.Engine.hasQuit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Host.Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
		Host.End();
		return 0;
	}
}
