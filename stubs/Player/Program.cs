// Stand-in for the Unity player: registers the scene table, loads the first scene, runs frames and reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Console.OutputEncoding = new UTF8Encoding(false);
		string first = args.Length > 0 ? args[0] : "Splash";

		Host.Reset();
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene] " + scene.name);
		Host.RegisterScenes(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes.prefab")));
		if (!Host.IsSceneRegistered(first) && !Host.RegisterScene(first, first))
		{
			Console.WriteLine("[error] no scene or component named " + first);
			return 1;
		}
		SceneManager.LoadScene(first);
		Host.RunFrame();

		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (!Run(line))
				break;
		}
		Host.Quit();
		return 0;
	}

	static bool Run(string line)
	{
		List<string> words = Split(line, 3);
		string arg1 = words.Count > 1 ? words[1] : null;
		switch (words[0])
		{
		case "wait":
			if (!float.TryParse(arg1, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				Console.WriteLine("usage: wait SECONDS");
			else
				Host.RunSeconds(seconds);
			break;
		case "tap":
			if (arg1 == null)
				Console.WriteLine("usage: tap NAME");
			else
			{
				Console.WriteLine(Host.Tap(Unquote(line.Substring(3).Trim())));
				Host.RunFrame();
			}
			break;
		case "drag":
			string[] d = words.Count > 2 ? words[2].Split(' ') : new string[0];
			if (arg1 == null || d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx) || !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
				Console.WriteLine("usage: drag NAME DX DY");
			else
			{
				Console.WriteLine(Host.Drag(arg1, dx, dy));
				Host.RunFrame();
			}
			break;
		case "type":
			if (words.Count < 2)
				Console.WriteLine("usage: type NAME TEXT");
			else
			{
				Console.WriteLine(Host.Type(arg1, words.Count > 2 ? Unquote(words[2]) : ""));
				Host.RunFrame();
			}
			break;
		case "key":
			Console.WriteLine(arg1 == null ? "usage: key NAME" : Host.Key(arg1));
			Host.RunFrame();
			break;
		case "call":
			if (arg1 == null)
				Console.WriteLine("usage: call METHOD [NAME]");
			else
			{
				List<string> called = Host.Call(arg1, words.Count > 2 ? Unquote(words[2]) : null);
				if (called.Count == 0)
					Console.WriteLine("no active component has a public " + arg1);
				foreach (string c in called)
					Console.WriteLine("called " + c);
				Host.RunFrame();
			}
			break;
		case "screen":
			foreach (string s in Host.Screen())
				Console.WriteLine(s);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + words[0] + " (wait, tap, drag, key, call, type, screen, quit)");
			break;
		}
		return true;
	}

	static List<string> Split(string line, int max)
	{
		var words = new List<string>();
		int i = 0;
		while (i < line.Length && words.Count < max - 1)
		{
			while (i < line.Length && line[i] == ' ')
				i++;
			if (i >= line.Length)
				break;
			int start = i;
			if (line[i] == '"')
			{
				int end = line.IndexOf('"', i + 1);
				i = end < 0 ? line.Length : end + 1;
				words.Add(Unquote(line.Substring(start, i - start)));
			}
			else
			{
				while (i < line.Length && line[i] != ' ')
					i++;
				words.Add(line.Substring(start, i - start));
			}
		}
		string rest = i < line.Length ? line.Substring(i).Trim() : "";
		if (rest.Length > 0)
			words.Add(rest);
		return words;
	}

	static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
}
