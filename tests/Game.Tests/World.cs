using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngineHost;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests start from: the game scene built in this process, or the player run as a new
/// user would run it.
/// </summary>
public static class World
{
	public static readonly string Root = FindRoot();

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	// A fresh data folder; prefs (JSON) stands for what an earlier run kept.
	public static string NewData(string prefs = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		if (prefs != null) File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), prefs);
		return path;
	}

	public const string PastTutorial = "{\"Tutorial Started\": 1}";

	// The player's game scene, woken in this process with no frame run yet.
	public static void GameScene(string data, string platform = "Android")
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
		Directory.SetCurrentDirectory(Root);
		Host.RegisterScene("GameScene", Scenes.Game);
		Host.RegisterPrefab(PrefabsModel.BlockElement, Scenes.BlockElement);
		Host.Reset();
		ForgetListeners();
		Host.LoadScene("GameScene");
	}

	// The player's menu scene, loaded in this process after the game scene, three seconds in.
	public static void MenuScene(string data)
	{
		GameScene(data);
		Host.RegisterScene("MenuScene", Scenes.Menu);
		Host.LoadScene("MenuScene");
		Host.Advance(3f);
	}

	// The game's static events start empty, as in a new process: listeners left by an earlier
	// test's objects would answer again.
	static void ForgetListeners()
	{
		foreach (System.Type type in typeof(GameManager).Assembly.GetTypes())
			foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
				if (typeof(System.Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly)
					field.SetValue(null, null);
	}

	// The player, started as a new user would start it, with its standard input and output open.
	public static Process Start(string data, string platform, params string[] args)
	{
		return StartIn(Root, data, platform, args);
	}

	public static Process StartIn(string folder, string data, string platform, params string[] args)
	{
		string config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
		string player = Path.Combine(Root, "example", "Player", "bin", config, "net10.0", "Player.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		start.ArgumentList.Add("exec");
		start.ArgumentList.Add(player);
		foreach (string arg in args) start.ArgumentList.Add(arg);
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = data;
		start.Environment["UNITY_WWW_BASE"] = "http://127.0.0.1:" + FreePort();
		if (platform != null) start.Environment["UNITY_PLATFORM"] = platform;
		else start.Environment.Remove("UNITY_PLATFORM");
		Process process = Process.Start(start);
		process.ErrorDataReceived += (sender, e) => { };
		process.BeginErrorReadLine();
		return process;
	}

	// The services as the menu starts them (the bootstrap and the connectivity check), kept for the game scene.
	public static void Services(string data)
	{
		GameScene(data);
		Host.RegisterScene("Services", () =>
		{
			new UnityEngine.GameObject("ServicesFramework", typeof(ServicesFramework));
			new UnityEngine.GameObject("ConnectivityManager", typeof(ConnectivityManager));
		});
		Host.LoadScene("Services");
		Host.Step(3);
		Host.LoadScene("GameScene");
	}

	// Runs the player with the commands (separated by ';') on its standard input and returns what it printed.
	public static string Play(string data, string commands, string platform = null, params string[] args)
	{
		using (Process process = Start(data, platform, args))
		{
			process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			if (!process.WaitForExit(120000)) process.Kill();
			Xunit.Assert.DoesNotContain("error in the game", output);
			return output;
		}
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
