/*
 * Loads a table of key=text lines on the first lookup and answers from it, giving back the key
 * itself when it has no entry; the longer overloads then replace %name% placeholders in the text
 * found.
 */
using UnityEngine;
using System.Collections.Generic;

// The literals of the game, one language: Resources/Locale/en.txt, a line KEY=text each.
public class LocaleManager {

	[System.NonSerialized]
	private static Dictionary<string, string> literals;

	public static void loadCurrentLocale() {
		literals = new Dictionary<string, string>();
		TextAsset file = (TextAsset)Resources.Load("Locale/en", typeof(TextAsset));
		foreach (string line in file.text.Split('\n')) {
			int pos = line.IndexOf('=');
			// Splits at the first '=', so the text may hold more; a line starting with '=' or
			// having none is skipped, and a repeated key keeps its last text.
			if (pos > 0) literals[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).TrimEnd('\r');
		}
	}

	public static string getLiteral(string key) {
		if (literals == null) loadCurrentLocale();
		string text;
		return literals.TryGetValue(key, out text) ? text : key;
	}

	public static string getLiteral(string key, string name, string value) {
		return getLiteral(key).Replace("%" + name + "%", value);
	}

	public static string getLiteral(string key, string name1, string value1, string name2, string value2) {
		return getLiteral(key, name1, value1).Replace("%" + name2 + "%", value2);
	}
}
