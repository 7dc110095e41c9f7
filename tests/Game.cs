// Test helper: starts the game as the example host does, on fresh state, and reads or clicks what a frame drew.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static List<(FieldInfo field, object value)> statics;

	// the game's static fields as they were before any test ran
	static void FreshStatics()
	{
		if (statics == null)
		{
			statics = new List<(FieldInfo, object)>();
			foreach (Type t in typeof(MainMenu).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, Copy(f.GetValue(null))));
		}
		// Arrays are cloned again on each restore, so a test that writes into one leaves the
		// snapshot as it was. Other objects go back by reference.
		foreach (var (field, value) in statics) field.SetValue(null, Copy(value));
	}

	static object Copy(object v) => v is Array a ? a.Clone() : v;

	// a fresh engine and fresh PlayerPrefs (set up by the test, if it likes), then the scene loaded
	public static void Start(string scene = "intro_level", Action setup = null)
	{
		FreshStatics();
		Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "traingame-test-prefs.txt");
		// Each test starts with no saved prefs. Setup runs after Reset, so any prefs it writes
		// survive.
		File.Delete(Engine.PlayerPrefsPath);
		Engine.Reset();
		setup?.Invoke();
		Scenes.Register();
		Application.LoadLevel(scene);
		Engine.Frame();
		Engine.Frame();
	}

	// the menu started, then a level laid out by build loaded as the current world's level (as if chosen there)
	public static void Level(Action build, int level = 5)
	{
		Start("intro_level", () => Engine.RegisterScene("test_level", build));
		// Set before the load so the level starts as if picked from the menu.
		MainMenu.currentLevel = level;
		Application.LoadLevel("test_level");
		Engine.Run(0.04f);
	}

	public static void Run(float seconds) => Engine.Run(seconds);

	public static IEnumerable<Drawn> Buttons(string texture) => Engine.Drawn.Where(d => d.Kind == "Button" && d.Texture == texture);

	public static bool Shows(string text) => Engine.Drawn.Any(d => d.Text != null && d.Text.Contains(text));

	// clicks the (first) button drawn with that texture and runs a few frames
	public static void Click(string texture, int index = 0)
	{
		// An index past the last button gives null, which the assert below reports.
		Click(Buttons(texture).ElementAtOrDefault(index), texture);
		Engine.Run(0.1f);
	}

	// clicks the button labelled text, seen by the next frame
	public static void Press(string text)
	{
		Click(Engine.Drawn.FirstOrDefault(d => d.Kind == "Button" && d.Text == text), text);
		Engine.Frame();
	}

	static void Click(Drawn b, string name)
	{
		Assert.True(b != null, "no button " + name + " on screen:\n" + string.Join("\n", Engine.Drawn));
		Engine.Click(b.Rect.x + b.Rect.width / 2, b.Rect.y + b.Rect.height / 2);
	}

	// frames until done, asserted within max seconds
	public static void Until(Func<bool> done, float max = 40)
	{
		// done is checked before each frame. With a FrameTime of 0.02, 40 s allows at most 2000
		// frames.
		for (float t = 0; t < max && !done(); t += Engine.FrameTime) Engine.Frame();
		// Checked once more so that a condition met on the last frame still passes.
		Assert.True(done(), "not reached in " + max + " s:\n" + string.Join("\n", Engine.Log));
	}

	public static bool Played(string name) => Engine.Played.Contains(name);
	public static int Count(string sound) => Engine.Played.Count(p => p == sound);
	public static void NoExceptions() => Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
}
