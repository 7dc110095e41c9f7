// The menu scene, its shop, films and progress, each run from intro_level as a person would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Reads coins through the game's own signed PointsManager, so a value written straight into
	/// PlayerPrefs reads as zero (see CoinsWithAWrongSignatureReadZero).
	/// </summary>
	static int Coins => LevelSelection.coins_manager.GetPoints();
	/// <summary>
	/// Matches a substring in any log line since the run began, so a line logged earlier in the
	/// same test also counts; tests that need an exact number use Engine.Log.Count instead.
	/// </summary>
	static bool Logged(string text) => Engine.Log.Any(l => l.Contains(text));
	/// <summary>
	/// Only draw entries of Kind "Texture" match, while the counts elsewhere filter on Texture
	/// alone.
	/// </summary>
	static bool Drew(string texture) => Engine.Drawn.Any(d => d.Kind == "Texture" && d.Texture == texture);
	/// <summary>
	/// Looks up the live InAppPayments object, so it only works after Game.Start has loaded a scene
	/// that holds one.
	/// </summary>
	static InAppPayments Pay => (InAppPayments)UnityEngine.Object.FindObjectOfType(typeof(InAppPayments));
	/// <summary>
	/// Formats a time the given seconds in the past with an unpadded hour, the form these tests
	/// store in intentsLeftLastTime. For example, Ago(350) at 9:10:00 gives the same day's
	/// "9:04:10".
	/// </summary>
	static string Ago(double seconds) => DateTime.Now.AddSeconds(-seconds).ToString("yyyy-MM-dd H:mm:ss");

	// signed in, the seven-day gift already taken: the main menu
	static void Menu(Action setup = null)
	{
		// The gift counter is set before the scene starts, and setup runs after it, so a setup may
		// still override it.
		Game.Start("intro_level", () => { PlayerPrefs.SetInt("GetGiftTimes", 7); setup?.Invoke(); });
		Game.Click("play_entergame");
	}

	/// <summary>
	/// Opens the level selection of the current world; the one-second run lets the menu finish
	/// moving from the main page.
	/// </summary>
	static void Levels(Action setup = null)
	{
		Menu(setup);
		Game.Click("playbg");
		Game.Run(1);
	}

	// the server stand-in running, the game's server setting on it (restored after)
	static void WithServer(Action body)
	{
		// The old value is kept, even when null, so the finally block can put it back after the
		// body.
		string old = Environment.GetEnvironmentVariable("TRAINGAME_SERVER");
		// Start returns the address the game reads as its server setting.
		Environment.SetEnvironmentVariable("TRAINGAME_SERVER", Stubs.GameServer.Start());
		// Stopping in finally keeps a failed assertion from leaving the server running for the
		// next test.
		try { body(); }
		finally { Stubs.GameServer.Stop(); Environment.SetEnvironmentVariable("TRAINGAME_SERVER", old); }
	}

	[Fact]
	public void InfoScreenSignsInAndOpensTheMenu()
	{
		Game.Start("intro_level", () => PlayerPrefs.SetInt("GetGiftTimes", 7));
		Assert.True(Drew("infogame"));
		Game.Run(0.5f);
		// After half a second of frames, exactly one music start must be counted.
		Assert.Equal(1, Game.Count("music"));	// started once, not on every frame
		Game.Click("play_entergame");
		// Clicking enter game signs in, which logs the call made to the Java side.
		Assert.True(Logged("java: LoginByHuaWei()"));
		Assert.NotEmpty(Game.Buttons("playbg"));
		// State 2 is the main menu page that the later tests return to.
		Assert.Equal(2, MainMenu.state);
	}

	[Fact]
	public void SevenDayGiftAwardsTheDaysCoinsOnce()
	{
		// With two days taken, the next gift (gift_21) is offered and the two earlier days show as
		// got.
		Game.Start("intro_level", () => PlayerPrefs.SetInt("GetGiftTimes", 2));
		Game.Click("play_entergame");
		Assert.Equal(2, Engine.Drawn.Count(d => d.Texture == "giftgot"));
		Assert.True(Drew("gift_21"));
		Game.Click("logingift_getbtn");
		// Claiming the third day's gift pays 14000 coins and moves the counter from 2 to 3.
		Assert.Equal(14000, Coins);
		Assert.Equal(3, PlayerPrefs.GetInt("GetGiftTimes"));
		// The day key has no year or padding; for example, March 5 gives "time_3_5".
		Assert.Equal(1, PlayerPrefs.GetInt("time_" + DateTime.Now.Month + "_" + DateTime.Now.Day));
		Assert.NotEmpty(Game.Buttons("playbg"));
		// State 1 makes the reloaded menu start on its first page, where today's key now hides the
		// claim button.
		MainMenu.state = 1;	// back on the first page, today's gift is not offered again
		Application.LoadLevel("intro_level");
		Game.Run(0.1f);
		Assert.Empty(Game.Buttons("logingift_getbtn"));
		Assert.Equal(14000, Coins);
	}

	[Fact]
	public void DailyRewardShowsCardsUntilGo()
	{
		Game.Start("intro_level", () =>
		{
			// A last connection one day ago with RewardDays 1 makes this the next day of the
			// sequence; 350 coins is the second step asserted in
			// DailyRewardsRunInSequenceAndRestartAfterAMissedDay.
			PlayerPrefs.SetString("LastConnection", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
			PlayerPrefs.SetInt("RewardDays", 1);
		});
		Assert.Equal(350, Coins);
		Assert.Equal(5, Engine.Drawn.Count(d => d.Texture == "card_coins"));
		Assert.True(Game.Shows("Day 3") && Game.Shows("2,000"));
		Game.Click("play");
		Assert.False(Drew("card_coins"));
		// Clicking play closes the cards and advances the reward day from 1 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("RewardDays"));
	}

	[Fact]
	public void MainMenuCoinsMuteHelpPlayShop()
	{
		Menu(() => new PointsManager("secret_key", "PendingUpdate").AwardPoints(1234567));
		Assert.True(Game.Shows("1,234,567"));
		Game.Click("unmute");
		// Unmute both stores GameAudio 0 and pauses the listener, and the next load of the menu
		// shows the mute button.
		Assert.Equal(0, PlayerPrefs.GetInt("GameAudio"));
		Assert.True(AudioListener.pause);
		Application.LoadLevel("intro_level");	// remembered by the next menu
		Game.Run(0.1f);
		Assert.NotEmpty(Game.Buttons("mute"));
		Game.Click("help");
		Assert.True(Drew("help"));
		Game.Click("back");
		Assert.False(Drew("help"));
		Game.Click("playbg");
		Game.Run(1);
		Assert.NotEmpty(Game.Buttons("levelbg"));
		Game.Click("back");
		Game.Run(1);
		Assert.NotEmpty(Game.Buttons("playbg"));
		Game.Click("shop");
		Assert.NotEmpty(Game.Buttons("shop_rmb8"));
		Game.Click("back");
		Assert.Empty(Game.Buttons("shop_rmb8"));
	}

	[Fact]
	public void StaminaCountsDownComesBackAndIsSpent()
	{
		Levels(() => { PlayerPrefs.SetInt("intents_left", 48); PlayerPrefs.SetString("intentsLeftLastTime", Ago(350)); });
		Assert.True(Game.Shows("x 48"));
		int s = AndroidManager.SurplusTime;
		Assert.InRange(s, 5, 10);
		Assert.True(Game.Shows("+1 in 0:" + s.ToString("00")));
		Game.Run(3);
		// SurplusTime counts in whole seconds, so three seconds of frames take off exactly 3.
		Assert.Equal(s - 3, AndroidManager.SurplusTime);
		// s - 2 more seconds bring the total to s + 1, just past the refill.
		Game.Run(s - 2);
		Assert.True(Game.Shows("x 49"));
		Assert.InRange(AndroidManager.SurplusTime, 358, 360);
		// Another 360 s reaches 50, where no countdown is shown any more.
		Game.Run(360);
		Assert.True(Game.Shows("x 50"));
		Assert.False(Game.Shows("+1 in"));
		// Starting a level spends one stamina, and the countdown begins again near 360.
		Game.Click("levelbg");
		Assert.Equal(49, PlayerPrefs.GetInt("intents_left"));
		Assert.InRange(AndroidManager.SurplusTime, 359, 360);
	}

	[Fact]
	public void LevelSelectionLocksAlertsAndLoading()
	{
		// With level 1 of world 0 done, two levels are open; the 2 + 10 + 12 buttons make the
		// world's 24 levels.
		Levels(() => PlayerPrefs.SetInt("LevelComplete_0_1", 4));
		Assert.True(Game.Shows("You have 3") && Game.Shows("Modern"));
		Assert.Equal(2, Game.Buttons("levelbg").Count());
		Assert.Equal(10, Game.Buttons("levelblockbg").Count());
		Assert.Equal(12, Game.Buttons("levelblockbg_grey").Count());
		// The first locked button is level 3, which is still locked because level 2 is not done,
		// so the menu offers to unlock the whole world instead.
		Game.Click("levelblockbg");	// level 3: level 2 not done
		Assert.True(Game.Shows("Unlock all the levels of this world?"));
		Game.Click("2_eras");
		Assert.False(Game.Shows("Unlock all the levels"));
		// Index 1 is level 2. The loading screen with its tip stays in intro_level for 1.5 s, and
		// the level is loaded by 2 s, with its number padded to two digits.
		Game.Click("levelbg", 1);
		Assert.True(Game.Buttons("future_01").Any() && Game.Shows("Tip:"));
		Game.Run(1.5f);
		Assert.Equal("intro_level", Application.loadedLevelName);
		Game.Run(0.5f);
		Assert.Equal("level_modern_02", Application.loadedLevelName);
	}

	[Fact]
	public void FilmsGoOnToTheLevelOnAClickOrAtTheirEnd()
	{
		Levels();
		// With nothing done, level 1 first loads the world's intro film; a click anywhere goes on
		// to level 1.
		Game.Click("levelbg");
		Game.Run(2);
		Assert.Equal("level_modern_intro", Application.loadedLevelName);
		Game.Run(3);
		Assert.True(Drew("intro") && Game.Shows("Bring every train"));
		Engine.Click(640, 360);
		Game.Run(0.1f);
		Assert.Equal("level_modern_01", Application.loadedLevelName);

		// Levels 1 to 23 done make index 23, the world's 24th and last level, playable.
		Levels(() => { for (int i = 1; i <= 23; i++) PlayerPrefs.SetInt("LevelComplete_0_" + i, 4); });
		Game.Click("levelbg", 23);
		Game.Run(2);
		Assert.Equal("level_modern_24", Application.loadedLevelName);
		InAppPayments.requestPurchase(InAppPayments.buy_coins_6);	// the world's last level won by a paid skip
		Pay.GetPayResult("STATE_COMPLETE_OK|5");
		Game.Run(2.5f);
		Game.Click("next");
		// After the last level, next plays the world's final film, which returns to the level
		// selection of world 1 (state 3) once it ends.
		Assert.Equal("level_modern_final", Application.loadedLevelName);
		Game.Run(5);
		Assert.True(Game.Shows("We made it!"));
		Game.Run(18);
		Assert.True(Drew("final"));
		Game.Run(1);
		Assert.Equal("intro_level", Application.loadedLevelName);	// on to the next world's selection
		Assert.Equal(3, MainMenu.state);
		Assert.Equal(1, MainMenu.currentWorld);
		Assert.True(Game.Shows("High Speed"));
	}

	[Fact]
	public void ProgressNextLevelWorldSelectionCredits()
	{
		Levels(() => PlayerPrefs.SetInt("LevelComplete_0_1", 4));
		Game.Click("levelbg", 1);
		Game.Run(2);
		Assert.Equal("level_modern_02", Application.loadedLevelName);
		InAppPayments.requestPurchase(InAppPayments.buy_coins_6);	// won by a paid level skip
		Pay.GetPayResult("STATE_COMPLETE_OK|5");
		Game.Run(2.5f);
		Assert.True(Game.Shows("Level complete!"));
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_2"));
		Game.Click("next");
		Assert.Equal("level_modern_03", Application.loadedLevelName);
		// The last world index is taken from LevelCount, so the check holds for any number of
		// worlds; finishing its level 24 leads to the credits, state 9.
		MainMenu.currentWorld = LevelSelection.LevelCount.Length - 1;	// the last world's last level won
		MainMenu.currentLevel = 24;
		MainMenu.loadNextLevel();
		Game.Run(1);
		Assert.Equal(9, MainMenu.state);
		Assert.True(Game.Shows("A Renmetra production"));
		Game.Run(5);
		Assert.True(Game.Shows("Game design"));
		Game.Click("back");
		Assert.Equal(2, MainMenu.state);
	}

	[Fact]
	public void ShopBuysUnpaidThenPaid()
	{
		Menu();
		Game.Click("shop");
		foreach (string icon in new[] { "shop_rmb1", "shop_rmb8", "shop_rmb28", "shop_rmb68", "shop_rmb168" })
			Assert.NotEmpty(Game.Buttons(icon));
		// With no payment answer the purchase fails, no coins are given, and the button works
		// again, which gives two coins_1 requests.
		Game.Click("shop_rmb8");
		Assert.True(Logged("Unity STATE_COMPLETE_FAIL"));
		Assert.Equal(0, Coins);
		Game.Click("shop_rmb8");	// usable again
		Assert.Equal(2, Engine.Log.Count(l => l.Contains("Purchase Name : coins_1")));
		InAppPayments.requestPurchase(InAppPayments.buy_coins_1);
		// A successful answer for coins_1 gives 10000 coins; the extra frame draws the toast.
		Pay.GetPayResult("STATE_COMPLETE_OK|1");
		Assert.Equal(10000, Coins);
		Engine.Frame();
		Assert.True(Game.Shows("Purchase complete"));

		// The message to the main camera opens the offer over the menu, hiding playbg until 2_eras
		// cancels it.
		Menu();	// the offer the Java side asks the menu to show: drawn over it, cancelled back to it
		Camera.main.SendMessage("showEnterSHLiBao");
		Engine.Frame();
		Assert.Contains(Engine.Drawn, d => d.Texture == "shenhaolibao_28rmb");
		Assert.Empty(Game.Buttons("playbg"));
		Game.Click("2_eras");
		Assert.NotEmpty(Game.Buttons("playbg"));
	}

	[Fact]
	public void ExchangeCodeAwardsOrToastsItsError()
	{
		Menu();
		// Only the first answer awards anything (100 coins and 5 stamina); each answer logs
		// exactly one toast, the text the game shows.
		var answers = new[] { ("100,5", "兑换成功，获得100金币，获得5点体力"), ("0", "兑换失败，无效的兑换码"), ("-1", "网络错误"), ("-2", "网络故障") };
		foreach (var (answer, toast) in answers)
		{
			Program.Code(answer);
			Assert.True(Logged("toast: " + toast), toast);
		}
		Assert.Equal(100, Coins);
		Assert.Equal(55, MainMenu.intents_left);
		Assert.Equal(4, Engine.Log.Count(l => l.StartsWith("toast: ")));
	}

	[Fact]
	public void RankingShowsTheListsOrToastsFailure()
	{
		WithServer(() =>
		{
			Menu(() => PlayerPrefs.SetInt("LevelComplete_0_1", 4));
			// Setting the player name starts the ranking request on the next frame, and the name
			// is stored as MYNAME.
			AndroidManager.GetInstance().TempMyPlayerName = "ana";
			Game.Run(0.1f);
			Assert.True(Drew("rankinglist"));
			Assert.Equal(12, Engine.Drawn.Count(d => d.Text == "ana"));	// top list and the list around the player
			Assert.Contains(Engine.Drawn, d => d.Text == "3");
			Assert.Equal("ana", PlayerPrefs.GetString("MYNAME"));
			Game.Click("back");
			Assert.False(Drew("rankinglist"));
			// With the server stopped, the same name gives a failure toast and no list; WithServer
			// still stops it again in finally.
			Stubs.GameServer.Stop();
			AndroidManager.GetInstance().TempMyPlayerName = "ana";
			Game.Run(0.1f);
			Assert.True(Logged("toast: Could not get the ranking"));
			Assert.False(Drew("rankinglist"));
		});
	}

	[Fact]
	public void DownloadedExpansionFileIsLoadedAtStart()
	{
		// root is the first segment of the path, so cleanup deletes only the file if that root
		// already existed, and otherwise the whole created tree.
		string path = GlobalData.LoadOBBPathmnt + GlobalData.OBBName0, root = path.Split('/')[0];
		bool existed = Directory.Exists(root);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
		try
		{
			DownloadObb0.bundles.Clear();
			// The LoadComplete0 flag lets the start load the file, keyed by its path in bundles.
			Game.Start("intro_level", () => PlayerPrefs.SetInt("LoadComplete0", 1));
			Assert.Equal(new byte[] { 1, 2, 3 }, DownloadObb0.bundles[path].bytes);
			DownloadObb0.bundles.Clear();
			Game.Start();	// not marked complete: not loaded
			Assert.Empty(DownloadObb0.bundles);
		}
		finally { if (existed) File.Delete(path); else Directory.Delete(root, true); }
	}

	// rules the menu rests on

	[Fact]
	public void CoinsWithAWrongSignatureReadZero()
	{
		Game.Start();
		LevelSelection.coins_manager.AwardPoints(500);
		Assert.Equal(500, Coins);
		// A manager built with another secret reads zero, and so does a balance written to
		// PendingUpdate without its signature.
		Assert.Equal(0, new PointsManager("other_secret", "PendingUpdate").GetPoints());
		PlayerPrefs.SetInt("PendingUpdate", 90000);
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void DailyRewardsRunInSequenceAndRestartAfterAMissedDay()
	{
		Game.Start();	// the first run: no reward, day 0
		Assert.False(DailyRewards.visible);
		Assert.Equal(0, PlayerPrefs.GetInt("RewardDays"));
		DailyRewards daily = (DailyRewards)UnityEngine.Object.FindObjectOfType(typeof(DailyRewards));
		// Moves LastConnection back by daysAgo days (0 leaves it as it was), runs init and returns
		// the coins gained.
		int Reward(int daysAgo)
		{
			if (daysAgo > 0) PlayerPrefs.SetString("LastConnection", DateTime.Now.AddDays(-daysAgo).ToString("yyyy-MM-dd HH:mm:ss"));
			int before = Coins;
			daily.init();
			return Coins - before;
		}
		// In order: five days in a row, a second call the same day, a sixth day, then a three-day
		// gap that pays 50 rather than the next step.
		Assert.Equal(new[] { 150, 350, 750, 2000, 50, 0, 150, 50 }, new[] { Reward(1), Reward(1), Reward(1), Reward(1), Reward(1), Reward(0), Reward(1), Reward(3) });
	}

	[Fact]
	public void StaminaNoneLeftInfiniteAndTimeAway()
	{
		// With no stamina, the alert shows and no level loads, even after 2.5 s.
		Levels(() => { PlayerPrefs.SetInt("intents_left", 0); PlayerPrefs.SetString("intentsLeftLastTime", Ago(0)); });
		Game.Click("levelbg");
		Assert.True(Game.Shows("You have no stamina left"));
		Game.Run(2.5f);
		Assert.Equal("intro_level", Application.loadedLevelName);
		Game.Click("alert_buy2");	// leads to the stamina purchase, unpaid here
		Assert.True(Logged("Purchase Name : coins_8") && Logged("Unity STATE_COMPLETE_FAIL"));
		Assert.Equal(0, MainMenu.intents_left);

		// With the infinite flag, the level loads and intents_left stays 0.
		Levels(() => { PlayerPrefs.SetInt("intents_left", 0); PlayerPrefs.SetInt("intents_left_infinite", 1); PlayerPrefs.SetString("intentsLeftLastTime", Ago(0)); });
		Assert.True(Game.Shows("Infinite"));
		Game.Click("levelbg");
		Game.Run(2);
		Assert.Equal("level_modern_intro", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("intents_left"));

		WithServer(() =>
		{
			// By the server's time, 1000 s holds two 360 s refills (40 to 42), and the 280 s left
			// over leave 80 s on the countdown.
			Levels(() => { PlayerPrefs.SetInt("intents_left", 40); PlayerPrefs.SetString("intentsLeftLastTime", Ago(1000)); });
			Assert.Equal(42, MainMenu.intents_left);	// by the server's time
			Assert.InRange(AndroidManager.SurplusTime, 75, 80);
			// The same 1000 s gap read on resuming from a pause gives two more refills, 44.
			PlayerPrefs.SetString("intentsLeftLastTime", Ago(1000));
			Camera.main.SendMessage("OnApplicationPause", false);	// back from a pause
			Assert.Equal(44, MainMenu.intents_left);
			Assert.InRange(AndroidManager.SurplusTime, 79, 80);
		});
	}

	[Fact]
	public void NotEnoughStarsAlertClosesWithNextOrBackLaterAlertsKeepTheirButtons()
	{
		Levels(() => { PlayerPrefs.SetInt("intents_left", 0); PlayerPrefs.SetString("intentsLeftLastTime", Ago(0)); for (int i = 1; i <= 12; i++) PlayerPrefs.SetInt("LevelComplete_0_" + i, 2); });
		Assert.True(Game.Shows("30 stars needed"));
		Game.Click("levelblockbg_grey");	// level 13: level 12 done, 12 of 30 stars
		Assert.True(Game.Shows("You do not have enough stars"));
		Game.Click("next");
		Assert.False(Game.Shows("enough stars"));
		Game.Click("levelblockbg_grey");
		// Escape also closes the stars alert; the later stamina alert must still show both
		// buttons.
		Engine.Key(KeyCode.Escape);
		Game.Run(1);
		Assert.False(Game.Shows("enough stars"));
		Game.Click("playbg");
		Game.Run(1);
		Game.Click("levelbg");
		Assert.True(Game.Shows("You have no stamina left"));
		Assert.NotEmpty(Game.Buttons("alert_buy2"));
		Assert.NotEmpty(Game.Buttons("2_eras"));
	}

	[Fact]
	public void LockedLevelsLeadToTheCoinsScreenOrToOneUnlockRequest()
	{
		// A world-0 unlock mark of 1 sends a locked level to the coins screen, state 7; unlock_era
		// returns to world 0's selection without an exception.
		Levels(() => LevelSelection.LevelsUnlocked[0] = 1);	// past the levels this build unlocks, without the coins
		Game.Click("levelblockbg");
		Assert.Equal(7, MainMenu.state);
		Game.Click("unlock_era");
		Game.Run(1);
		Assert.Equal(0, MainMenu.currentWorld);
		Assert.NotEmpty(Game.Buttons("levelbg"));
		Game.NoExceptions();

		Levels(() => PlayerPrefs.SetInt("LevelComplete_0_1", 4));
		// With no pay screen, two clicks within 3 s on a locked level still make only one unlock
		// request.
		AndroidManager.GameUIState_showUI = false;	// no pay screen: a locked level asks to unlock all after 3 s
		Game.Click("levelblockbg");
		Game.Click("levelblockbg");
		Game.Run(3.5f);
		Assert.Equal(1, Engine.Log.Count(l => l.Contains("Purchase Name : coins_7")));
	}

	[Fact]
	public void EachPaidProductAwardsItsGoods()
	{
		Levels(() => PlayerPrefs.SetInt("LevelComplete_0_1", 2));
		Game.Click("levelblockbg");	// a locked level leads to unlocking all, unpaid here
		Game.Click("alert_buy2");
		Assert.True(Logged("Purchase Name : coins_7") && Logged("Unity STATE_COMPLETE_FAIL"));
		Assert.Equal(0, PlayerPrefs.GetInt("LevelComplete_0_2"));
		// Requests the product and answers it as paid.
		void Paid(string product) { InAppPayments.requestPurchase(product); Pay.GetPayResult("STATE_COMPLETE_OK|0"); }
		Paid(InAppPayments.buy_coins_7);
		Game.Run(0.2f);
		// coins_7 unlocks all 24 levels of world 0.
		Assert.Equal(24, Game.Buttons("levelbg").Count());
		MainMenu.currentWorld = 1;
		Paid(InAppPayments.buy_coins_14_left);
		Assert.Equal(new[] { -1, 0 }, new[] { PlayerPrefs.GetInt("LevelComplete_1_11"), PlayerPrefs.GetInt("LevelComplete_1_12") });
		MainMenu.currentWorld = 2;
		Paid(InAppPayments.buy_coins_14_right);
		Assert.Equal(new[] { -1, 0 }, new[] { PlayerPrefs.GetInt("LevelComplete_2_23"), PlayerPrefs.GetInt("LevelComplete_2_24") });
		MainMenu.WillOpenWorldIndex = 2;
		// coins_12 opens the world named by WillOpenWorldIndex.
		Paid(InAppPayments.buy_coins_12);
		Assert.Equal(1, PlayerPrefs.GetInt("GoldPayERA2Open"));
		Paid(InAppPayments.buy_coins_0);
		Assert.Equal(4000, Coins);
		Paid(InAppPayments.buy_coins_4);
		// coins_0 gives 4000 coins, coins_4 one million more, and coins_15 another 10000 along
		// with infinite stamina.
		Assert.Equal(1004000, Coins);
		Paid(InAppPayments.buy_coins_8);
		Assert.Equal(65, MainMenu.intents_left);
		Paid(InAppPayments.buy_coins_15);
		Assert.Equal(new[] { 1, 125 }, new[] { PlayerPrefs.GetInt("intents_left_infinite"), PlayerPrefs.GetInt("intents_left") });
		Assert.Equal(1014000, Coins);
		// With no request pending, a paid answer awards nothing.
		Pay.GetPayResult("STATE_COMPLETE_OK|0");	// an answer for no request awards nothing
		Assert.Equal(1014000, Coins);
	}

	[Fact]
	public void CancelledPurchasesFollowTheirProduct()
	{
		Menu();
		// Cancelling the stamina purchase returns to the level selection within 1.6 s.
		InAppPayments.requestPurchase(InAppPayments.buy_coins_8);	// stamina: back to the level selection
		Pay.GetPayResult("STATE_COMPLETE_CANCEL|7");
		Game.Run(1.6f);
		Assert.NotEmpty(Game.Buttons("levelbg"));
		AndroidManager.GameUIState_showUI = false;
		// Cancelling the stamina pack makes a second coins_8 request.
		InAppPayments.BuyTiLiLiBao30(1);	// the stamina pack: offers the smaller one
		Pay.GetPayResult("STATE_COMPLETE_CANCEL|0");
		Assert.Equal(2, Engine.Log.Count(l => l.Contains("Purchase Name : coins_8")));
		// Cancelling the pack that is offered on leaving makes the game quit.
		InAppPayments.BuySHLiBaoFunc(102, true);	// the pack offered on leaving: the game exits
		Pay.GetPayResult("STATE_COMPLETE_CANCEL|4");
		Assert.True(Engine.QuitRequested);
	}
}
