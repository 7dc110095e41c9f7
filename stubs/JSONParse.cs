// Stand-in for the JSONParse UnityScript plugin: JSON text -> Array (arrays), Boo.Lang.Hash (objects), string, double, bool, null.
using System.Text.Json;

// UnityScript's JSONParse.JSONParse(text): C# forbids a member named as its class, so the class inherits it.
public class JSONParse : JSONParseFunctions { }

public class JSONParseFunctions
{
	public static object JSONParse(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Array:
				UnityScript.Lang.Array a = new UnityScript.Lang.Array();
				foreach (JsonElement item in e.EnumerateArray()) a.Add(Convert(item));
				return a;
			case JsonValueKind.Object:
				Boo.Lang.Hash h = new Boo.Lang.Hash();
				foreach (JsonProperty prop in e.EnumerateObject()) h[prop.Name] = Convert(prop.Value);
				return h;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
