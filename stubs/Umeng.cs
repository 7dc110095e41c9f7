// Stand-in for the Umeng analytics SDK for Unity: every call is noted in Engine.Log, nothing is sent.
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		protected static void Note(string method, params object[] args) { Engine.Note("umeng: " + method + "(" + string.Join(", ", args) + ")"); }

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Note("StartWithAppKeyAndChannelId", appKey, channelId); }
		public static void SetLogEnabled(bool value) { Note("SetLogEnabled", value); }
	}

	public class GA : Analytics
	{
		public enum PaySource { Mobile = 5 }
		public enum BonusSource { Source2 = 2, Task = 3 }

		public static void ProfileSignIn(string userId) { Note("ProfileSignIn", userId); }
		public static void Pay(double cash, PaySource source, double coin) { Note("Pay", cash, source, coin); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Note("Pay", cash, source, item, amount, price); }
		public static void Bonus(double coin, BonusSource source) { Note("Bonus", coin, source); }
		public static void Bonus(string item, int amount, double price, BonusSource source) { Note("Bonus", item, amount, price, source); }
	}
}
