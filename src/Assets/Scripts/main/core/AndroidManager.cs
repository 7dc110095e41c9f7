/*
 * Keeps one lazily made shared instance that holds the chosen world, level and path, the rank
 * server's last parsed answer, and the fields the Java side fills. Stars are summed from the saved
 * level results in PlayerPrefs, for one world or over all worlds. ParseJson must run before the
 * rank getters have anything to give. Each Java call looks up the current activity and calls the
 * method of the same name on it, except CallJavaFunc, which takes the name as its argument.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

// The game's bridge to the Java side of the Android app (billing, ads, banners, sign-in, toasts),
// and the game's own stars count and rank list.
public class AndroidManager {

	[System.NonSerialized]
	public static int SurplusTime = 0;		// seconds to the next stamina point
	[System.NonSerialized]
	public static bool GameUIState_showUI = true;	// the billing shows its own pay screen: the game asks first
	[System.NonSerialized]
	public static bool isJGVisable = false;
	[System.NonSerialized]
	public static Umeng.GA.PaySource UmengPaySource = Umeng.GA.PaySource.Mobile;	// SMS billing

	/// <summary>
	/// Made on the first GetInstance call and kept from then on, so every caller shares these
	/// fields.
	/// </summary>
	private static AndroidManager instance;

	// filled by the Java side
	public string TempMyPlayerName = string.Empty;
	public string ExchangeCodeResult = "-3";
	public string Resulte = "STATE_PENDING";

	private int currentWorld = 0;
	private int currentLevel = 0;
	private int currentPath = 0;

	private string rankRet = string.Empty;
	private string rankDesc = string.Empty;
	private string rankCode = string.Empty;
	/// <summary>
	/// Keyed "toplist" and "rangelist"; each player is four strings in the order flag, rank, name,
	/// score, which getPlayerInfo indexes.
	/// </summary>
	private Dictionary<string, List<string[]>> rankLists = new Dictionary<string, List<string[]>>();

	public static AndroidManager GetInstance() {
		if (instance == null) instance = new AndroidManager();
		return instance;
	}

	public void setCurrentWorld(int world) { currentWorld = world; }
	public void setCurrentLevel(int level) { currentLevel = level; }
	public void setCurrentPath(int path) { currentPath = path; }
	public int getCurrentPath() { return currentPath; }

	public int getStarsNumberWithWorldId(int world) {
		int stars = 0;
		// Levels run from 1 to LevelCount[world] inclusive; a world index outside LevelCount
		// throws.
		for (int i = 1; i <= LevelSelection.LevelCount[world]; i++) {
			int complete = PlayerPrefs.GetInt("LevelComplete_" + world + "_" + i, 0);
			// A saved value n above 1 gives n - 1 stars, and 0 or 1 gives none: saved values 4, 1
			// and 2 add up to 3 + 0 + 1 = 4.
			if (complete > 1) stars += complete - 1;
		}
		return stars;
	}

	public int countTotalEarnedStars() {
		int stars = 0;
		for (int w = 0; w < LevelSelection.LevelCount.Length; w++) stars += getStarsNumberWithWorldId(w);
		return stars;
	}

	public int countCurrentWorldEarnedStars() {
		return getStarsNumberWithWorldId(MainMenu.currentWorld);
	}

	// the rank server's answer: {"ret","desc","code","toplist":[{"flag","rank","name","score"}],"rangelist":[...]}
	public void ParseJson(string json) {
		// The lists are cleared before parsing, so text that is not valid JSON leaves them empty
		// while the three status strings keep their last values.
		rankLists.Clear();
		using (JsonDocument doc = JsonDocument.Parse(json)) {
			JsonElement root = doc.RootElement;
			rankRet = field(root, "ret");
			rankDesc = field(root, "desc");
			rankCode = field(root, "code");
			// Both lists are stored even when absent or not an array, as empty lists, so
			// getPlayersCount finds the key and gives 0.
			foreach (string list in new string[]{"toplist", "rangelist"}) {
				List<string[]> players = new List<string[]>();
				JsonElement array;
				if (root.TryGetProperty(list, out array) && array.ValueKind == JsonValueKind.Array)
					foreach (JsonElement p in array.EnumerateArray())
						players.Add(new string[]{field(p, "flag"), field(p, "rank"), field(p, "name"), field(p, "score")});
				rankLists[list] = players;
			}
		}
	}

	private static string field(JsonElement e, string name) {
		JsonElement v;
		if (!e.TryGetProperty(name, out v)) return string.Empty;
		// Strings come back unquoted and other kinds as their JSON text, so a rank of 3 gives "3";
		// a missing name gives an empty string.
		return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
	}

	public string getRankRequestRet() { return rankRet; }
	public string getRankRequestDesc() { return rankDesc; }
	public string getRankInfoResultCode() { return rankCode; }

	public int getPlayersCount(string list) {
		// An unknown list gives 0 here, where getPlayerInfo throws for an unknown list or for an
		// index or field out of range.
		return rankLists.ContainsKey(list) ? rankLists[list].Count : 0;
	}

	// field: 0 flag, 1 rank, 2 name, 3 score
	public string getPlayerInfo(string list, int i, int field) {
		return rankLists[list][i][field];
	}

	// the Java side
	private AndroidJavaObject activity() {
		return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void CallJavaFunc(string method, string arg) { activity().Call(method, arg); }
	public void MyGetJavaFunc(int index) { activity().Call("MyGetJavaFunc", index); }
	public void ShowAD(int type) { activity().Call("ShowAD", type); }
	public void ShowAllAd() { activity().Call("ShowAllAd"); }
	public void ShowBanner(int type) { activity().Call("ShowBanner", type); }
	public void CloseBanner() { activity().Call("CloseBanner"); }
	public void ShowMainBanner() { activity().Call("ShowMainBanner"); }
	public void More() { activity().Call("More"); }
	public void LoginByHuaWei() { activity().Call("LoginByHuaWei"); }
	public void ShowToast(string text) { activity().Call("ShowToast", text); }
	public void CallJavaTile() { activity().Call("CallJavaTile"); }
	public bool JudgIsNetWork() { return activity().Call<bool>("JudgIsNetWork"); }
	public int GetCurrentSMSCP() { return activity().Call<int>("GetCurrentSMSCP"); }
	public string getGameConfigChannel() { return activity().Call<string>("getGameConfigChannel"); }
}
