extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene through host/ as the program does, each run in its own save folder and with the
/// game's static state as it is at launch, then drives it with the host's commands.
/// </summary>
public static class GameRun
{
	static readonly Dictionary<FieldInfo, object> launch = new Dictionary<FieldInfo, object>();

	public static readonly string Root = FindRoot();

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	[ModuleInitializer]
	internal static void Snapshot()
	{
		foreach (Type t in typeof(GameLogic).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) launch[f] = Copy(f.GetValue(null));
	}

	static object Copy(object value)
	{
		Array array = value as Array;
		return array != null ? array.Clone() : value;
	}

	/// <summary>Starts the scene; returns the new save folder.</summary>
	public static string Start(string scene, string server = null, string assets = null, string save = null)
	{
		// The last run ends first, so its objects save their own state into their own folder.
		Engine.Reset(Path.Combine(Root, "src"), Path.GetTempPath());
		foreach (KeyValuePair<FieldInfo, object> f in launch) f.Key.SetValue(null, Copy(f.Value));
		save = save ?? Directory.CreateTempSubdirectory("save").FullName;
		Host.Start(scene, save, assets ?? Path.Combine(Root, "src"), server);
		return save;
	}

	/// <summary>Runs host commands, one a string.</summary>
	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Host.Run(c);
	}

	public static T Get<T>(string path) where T : Component
	{
		return Host.Find(path).GetComponent<T>();
	}

	public static string Text(string path)
	{
		UILabel label = Get<UILabel>(path);
		return label != null ? label.text : Get<tk2dTextMesh>(path).text;
	}

	/// <summary>Runs the body against a game server stand-in of its own on a free port, given its address; stops it after.</summary>
	public static void WithServer(Action<string> body)
	{
		server::GameServer.Server gameServer = new server::GameServer.Server();
		try
		{
			body("127.0.0.1:" + gameServer.Start(0));
		}
		finally
		{
			gameServer.Stop();
		}
	}

	/// <summary>Runs frames, giving the network real time between them, until done; false if it never is.</summary>
	public static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Do("wait 0.1");
			System.Threading.Thread.Sleep(10);
		}
		return done();
	}

	/// <summary>The components of a type on the object at the path and below it.</summary>
	public static List<T> All<T>(string path) where T : Component
	{
		List<T> found = new List<T>();
		Stack<Transform> open = new Stack<Transform>();
		open.Push(Host.Find(path).transform);
		while (open.Count > 0)
		{
			Transform t = open.Pop();
			T c = t.gameObject.GetComponent<T>();
			if (c != null) found.Add(c);
			for (int i = 0; i < t.childCount; i++) open.Push(t.GetChild(i));
		}
		return found;
	}

	/// <summary>True when the object at the path exists and it and its parents are active.</summary>
	public static bool Shown(string path)
	{
		try
		{
			return Host.Find(path).activeInHierarchy;
		}
		catch (ArgumentException)
		{
			return false;
		}
	}
}
