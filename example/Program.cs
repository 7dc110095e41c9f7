// The host's start: registers the scenes, starts the server stand-in, loads the menu and runs commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	static int logShown;

	public static void Main()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TRAINGAME_SERVER")))
			Environment.SetEnvironmentVariable("TRAINGAME_SERVER", Stubs.GameServer.Start());
		Scenes.Register();
		Application.LoadLevel("intro_level");
		Engine.Run(0.1f);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = w.Length > 1 ? w[1] : "";
			string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			try
			{
				switch (w[0])
				{
					case "click": Engine.Click(Num(a[0]), Num(a[1])); Engine.Run(0.1f); break;
					case "key": Engine.Key(Enum.Parse<KeyCode>(arg, true)); Engine.Run(0.1f); break;
					case "wait": Engine.Run(Num(arg)); break;
					case "screen": Show(); break;
					case "name": AndroidManager.GetInstance().TempMyPlayerName = arg; break;
					case "code": Code(arg); Engine.Run(0.1f); break;
					case "quit": return;
					default: throw new FormatException();
				}
			}
			catch (Exception)	// an unknown command, or a bad or missing argument
			{
				Console.WriteLine("commands: click X Y | key NAME | wait SECONDS | screen | name TEXT | code TEXT | quit");
			}
		}
	}

	// the exchange dialog's answer, handed over as the Java side does
	public static void Code(string answer)
	{
		AndroidManager.GetInstance().ExchangeCodeResult = answer;
		foreach (InAppPayments pay in UnityEngine.Object.FindObjectsOfType(typeof(InAppPayments)))
			pay.SendMessage("exchangeCodeFuncCallBack");
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// what the last frame showed, the log since the last look, and where the clickable objects are
	static void Show()
	{
		Console.WriteLine("-- " + Application.loadedLevelName + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
		Drawn last = null;
		foreach (Drawn d in Engine.Drawn)	// a label is drawn 6 times for its outline: once is shown
		{
			if (d.Kind != "Label" || last == null || last.Kind != "Label" || last.Text != d.Text)
				Console.WriteLine(d.Kind == "Label" ? "Label \"" + d.Text + "\"" : d.ToString());
			last = d;
		}
		string[] log;
		lock (Engine.Log) { log = Engine.Log.Skip(logShown).ToArray(); logShown = Engine.Log.Count; }
		foreach (string l in log) Console.WriteLine("log: " + l);
		Camera cam = Camera.main;
		if (cam == null) return;
		foreach (GameObject t in GameObject.FindGameObjectsWithTag("Player"))
			Console.WriteLine(Point("Train", t, cam));
		var seen = new HashSet<GameObject>();
		foreach (MonoBehaviour m in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
			if (m.collider != null && m.collider.enabled
				&& m.GetType().GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null && seen.Add(m.gameObject))
				Console.WriteLine(Point("Clickable", m.gameObject, cam));
	}

	static string Point(string what, GameObject g, Camera cam)
	{
		Vector3 p = cam.WorldToScreenPoint(g.transform.position);
		return string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0} {3:0}", what, g.name, p.x, Screen.height - p.y);
	}
}
