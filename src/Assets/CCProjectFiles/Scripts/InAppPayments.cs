/*
 * Runs in-app purchases, exchange codes and the shop overlay for an Android Unity game. Purchase
 * helpers record a type and call requestPurchase, which stores the pending product in static
 * fields and PlayerPrefs and asks AndroidManager to start the Java-side payment. Java reports the
 * outcome to GetPayResult as a "STATE|detail" string. GetPayResult routes it to the complete,
 * cancel, error or restore callbacks, and inAppbillingCallback grants coins, intents_left or
 * unlocks and persists them. OnGUI draws either the success panel or the product shop using rects
 * built by Start and loadItems, so Start must run before either draws.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InAppPayments : MonoBehaviour
{
	/// <summary>
	/// When true, a successful coins_3 purchase clears it and stores FirstPayPush = 1, and a failed
	/// payment reopens the shop overlay.
	/// </summary>
	[NonSerialized]
	public static bool RMB20FirstPushing = false;

	/// <summary>
	/// Set by each granted product in inAppbillingCallback; OnGUI shows the success panel and
	/// clears it right after the first ShowPaySuccessUI call.
	/// </summary>
	[NonSerialized]
	public static bool PayResultSuccess = false;

	/// <summary>
	/// GetPayResult compares state names as strings, and none of these numeric constants is read in
	/// this class.
	/// </summary>
	public const int STATE_COMPLETE_FAIL = 3;

	public const int STATE_COMPLETE_OK = 0;

	public const int STATE_PENDING = 1;

	public const int STATE_COMPLETE_CANCEL = 2;

	public const int STATE_COMPLETE_RESTORE = 4;

	/// <summary>
	/// While true, OnGUI draws the shop overlay; its back button sets it false again.
	/// </summary>
	[NonSerialized]
	public static bool is_enabled = false;

	/// <summary>
	/// Whole seconds since startup last seen by Update, so SurplusTime ticks at most once per
	/// second.
	/// </summary>
	public int previousTime;

	public Texture MainBackground;

	private Rect rect_mainBg;

	private Texture tex_shop_buy;

	private Texture tex_backbutton;

	private Texture tex_background;

	private GUIStyle butstyle;

	private Rect rect_button_back;

	/// <summary>
	/// Every path in this class sets it to 1 (request, pending, cancel, error).
	/// </summary>
	[NonSerialized]
	public static int responseCode = 1;

	/// <summary>
	/// Product ids passed to requestPurchase and matched in inAppbillingCallback; string ==
	/// compares values, so equal text from PlayerPrefs or Java also matches.
	/// </summary>
	[NonSerialized]
	public static string buy_coins_0 = "coins_0";

	[NonSerialized]
	public static string buy_coins_1 = "coins_1";

	[NonSerialized]
	public static string buy_coins_2 = "coins_2";

	[NonSerialized]
	public static string buy_coins_3 = "coins_3";

	[NonSerialized]
	public static string buy_coins_4 = "coins_4";

	[NonSerialized]
	public static string buy_coins_5 = "coins_5";

	[NonSerialized]
	public static string buy_coins_6 = "coins_6";

	[NonSerialized]
	public static string buy_coins_7 = "coins_7";

	[NonSerialized]
	public static string buy_coins_8 = "coins_8";

	[NonSerialized]
	public static string buy_coins_9 = "coins_9";

	[NonSerialized]
	public static string buy_coins_10 = "coins_10";

	[NonSerialized]
	public static string buy_coins_11 = "coins_11";

	[NonSerialized]
	public static string buy_coins_12 = "coins_12";

	[NonSerialized]
	public static string buy_coins_13 = "coins_13";

	[NonSerialized]
	public static string buy_coins_14_left = "coins_14_left";

	[NonSerialized]
	public static string buy_coins_14_right = "coins_14_right";

	[NonSerialized]
	public static string buy_coins_15 = "coins_15";

	/// <summary>
	/// Product id of the purchase in flight; requestPurchase sets it, and each terminal
	/// GetPayResult state clears it to empty after use.
	/// </summary>
	[NonSerialized]
	public static string skuCode = string.Empty;

	/// <summary>
	/// Decimal text of the type passed to the last purchase helper; GetPayResult exits the game
	/// when a coins_4 purchase with type "102" is cancelled.
	/// </summary>
	[NonSerialized]
	private static string LiBaoType = string.Empty;

	/// <summary>
	/// Last name given to requestPurchase; unlike skuCode it survives the result, so the cancel
	/// follow-ups in GetPayResult can read it.
	/// </summary>
	[NonSerialized]
	private static string MyBuyCode = string.Empty;

	/// <summary>
	/// False from requestPurchase until a complete, cancel or error callback; while false OnGUI
	/// disables the product buttons.
	/// </summary>
	[NonSerialized]
	private static bool response_received = true;

	/// <summary>
	/// Shop entries; index i also indexes iconTextures, rectItems and rectBtns. An empty
	/// name_literal hides an entry, and entry 0 is hidden once HadBuyHotSell is stored. Only
	/// coins_0 to coins_4 are listed, so lookups for other ids return null.
	/// </summary>
	[NonSerialized]
	public static InAppProduct[] ProductsList = new InAppProduct[5]
	{
		new InAppProduct(1, InAppPayments.buy_coins_0, "0_coins", "0_coins_desc", "1 元", "shop_rmb1", false),
		new InAppProduct(2, InAppPayments.buy_coins_1, "1_coins", "1_coins_desc", "8 元", "shop_rmb8", false),
		new InAppProduct(3, InAppPayments.buy_coins_2, "2_coins", "2_coins_desc", "28 元", "shop_rmb28", false),
		new InAppProduct(4, InAppPayments.buy_coins_3, "3_coins", "3_coins_desc", "68 元", "shop_rmb68", false),
		new InAppProduct(5, InAppPayments.buy_coins_4, "4_coins", "4_coins_desc", "168 元", "shop_rmb168", false)
	};

	/// <summary>
	/// Sized to ProductsList in Start; loadItems fills only visible entries, so hidden slots stay
	/// null.
	/// </summary>
	[NonSerialized]
	private static Texture[] iconTextures;

	[NonSerialized]
	private static Rect[] rectItems;

	[NonSerialized]
	private static Rect[] rectBtns;

	/// <summary>
	/// True once coins_0 has been bought, here or in an earlier session via PlayerPrefs; it
	/// switches loadItems to the wider layout.
	/// </summary>
	[NonSerialized]
	private static bool isBuyHotSell;

	private Texture tex_successbg;

	private Rect rect_successbg;

	private Texture tex_buttonBack;

	private Rect rect_buttonBack;

	private Texture tex_callphone;

	private Rect rect_callphone;

	public static void UseExchangeCodeFunc()
	{
	}

	public static void SubmitPlayerNameFunc()
	{
	}

	/// <summary>
	/// Adding the int to an empty string yields its decimal text, e.g. 7 becomes "7", which is
	/// stored before the fixed coins_2 purchase.
	/// </summary>
	public static void BuySHLiBaoFunc(int type)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		requestPurchase(buy_coins_2);
	}

	/// <summary>
	/// isNet chooses coins_4, otherwise coins_2; the chosen id matters later, since cancelling
	/// coins_4 with type 102 exits the game.
	/// </summary>
	public static void BuySHLiBaoFunc(int type, bool isNet)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		if (isNet)
		{
			requestPurchase(buy_coins_4);
		}
		else
		{
			requestPurchase(buy_coins_2);
		}
	}

	/// <summary>
	/// Same pattern as BuySHLiBaoFunc with a fixed product; the helpers below differ only in the
	/// product id they request.
	/// </summary>
	public static void BuyTiLiLiBao30(int type)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		requestPurchase(buy_coins_13);
	}

	public static void BuyTiLiInfiniteLiBao(int type)
	{
		// Once coins_15 has been granted, intents_left_infinite is 1 and further calls do nothing.
		if (MainMenu.intents_left_infinite == 0)
		{
			LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
			Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
			requestPurchase(buy_coins_15);
		}
	}

	public static void BuyTiLiLiBao18(int type)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		requestPurchase(buy_coins_10);
	}

	public static void OpenAllMission(int type)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		requestPurchase(buy_coins_7);
	}

	public static void OpenLeftMission(int type)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		requestPurchase(buy_coins_14_left);
	}

	public static void OpenRightMission(int type)
	{
		LiBaoType = RuntimeServices.op_Addition(string.Empty, type);
		Debug.Log(RuntimeServices.op_Addition("type:", LiBaoType));
		requestPurchase(buy_coins_14_right);
	}

	public static void GoWXShareFunc()
	{
	}

	public static void ShowWaitView()
	{
	}

	public static void UnShowWaitView()
	{
	}

	public static void ExitGame()
	{
		// Asks the Java side to exit through AndroidManager's bridge.
		AndroidManager.GetInstance().CallJavaFunc("ExitGame", "Exit Game");
	}

	public static void MoreGames()
	{
	}

	public static void ShowSystemTips(string msg)
	{
	}

	public static void InitBaiduSDK()
	{
	}

	public static void PauseGame()
	{
	}

	/// <summary>
	/// Reads AndroidManager.ExchangeCodeResult. Text with a comma is "coins,intents": "500,10"
	/// grants 500 coins and 10 intents_left and shows a toast naming both. Otherwise the text is
	/// parsed as a status: 0, -1 and -2 each show a different toast, and other values are only
	/// logged.
	/// </summary>
	public virtual void exchangeCodeFuncCallBack()
	{
		int pos = AndroidManager.GetInstance().ExchangeCodeResult.IndexOf(",");
		if (pos != -1)
		{
			// A comma exists here, so the split has at least two fields; fields after the second
			// are ignored.
			string[] parts = AndroidManager.GetInstance().ExchangeCodeResult.Split(",".ToCharArray());
			int coinsNum = UnityBuiltins.parseInt(parts[0]);
			int leftNum = UnityBuiltins.parseInt(parts[1]);
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("get get coin:", coinsNum), " leftNum:"), leftNum));
			AddCoins(coinsNum);
			AddIntentsLeft(leftNum);
			string tipStr = "兑换成功";
			// Amounts of zero or less are left out of the toast text but were still passed to
			// AddCoins and AddIntentsLeft.
			if (coinsNum > 0)
			{
				tipStr = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(tipStr, "，获得"), coinsNum), "金币");
			}
			if (leftNum > 0)
			{
				tipStr = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(tipStr, "，获得"), leftNum), "点体力");
			}
			// Reports the coins and intents granted to Umeng analytics as task bonuses.
			Umeng.GA.Bonus((double)coinsNum, Umeng.GA.BonusSource.Task);
			Umeng.GA.Bonus("006", leftNum, 1.5, Umeng.GA.BonusSource.Task);
			AndroidManager.GetInstance().CallJavaFunc("showToast", tipStr);
		}
		else
		{
			int resInt = UnityBuiltins.parseInt(AndroidManager.GetInstance().ExchangeCodeResult);
			if (resInt == 0)
			{
				AndroidManager.GetInstance().CallJavaFunc("showToast", "兑换失败，无效的兑换码");
			}
			else if (resInt == -1)
			{
				AndroidManager.GetInstance().CallJavaFunc("showToast", "网络错误");
			}
			else if (resInt == -2)
			{
				AndroidManager.GetInstance().CallJavaFunc("showToast", "网络故障");
			}
			Debug.Log(RuntimeServices.op_Addition("get get exchangeCodeFuncCallBack:", resInt));
		}
		// Overwritten with "-3" after either branch, so the same result is not applied twice.
		AndroidManager.GetInstance().ExchangeCodeResult = "-3";
	}

	/// <summary>
	/// Records the name in MyBuyCode and PlayerPrefs, marks a response as pending, then maps the
	/// name to a Java payment index and skuCode. coins_0 to coins_4 map to 0 to 4, coins_6 to 5,
	/// coins_7 to 6, coins_8 to 7 and coins_15 to 8. The other known ids set skuCode without a Java
	/// call.
	/// </summary>
	public static void requestPurchase(string name)
	{
		MyBuyCode = name;
		response_received = false;
		responseCode = 1;
		// STATE_COMPLETE_PAY reads this back instead of skuCode.
		PlayerPrefs.SetString("payPrice", name);
		Debug.Log(RuntimeServices.op_Addition("Purchase Name : ", name));
		if (name == buy_coins_0)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(0);
			skuCode = "coins_0";
		}
		else if (name == buy_coins_1)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(1);
			skuCode = "coins_1";
		}
		else if (name == buy_coins_2)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(2);
			skuCode = "coins_2";
		}
		else if (name == buy_coins_3)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(3);
			skuCode = "coins_3";
		}
		else if (name == buy_coins_4)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(4);
			skuCode = "coins_4";
		}
		else if (name == buy_coins_5)
		{
			skuCode = "coins_5";
		}
		else if (name == buy_coins_6)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(5);
			skuCode = "coins_6";
		}
		else if (name == buy_coins_7)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(6);
			skuCode = "coins_7";
		}
		else if (name == buy_coins_8)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(7);
			skuCode = "coins_8";
		}
		else if (name == buy_coins_9)
		{
			skuCode = "coins_9";
		}
		else if (name == buy_coins_10)
		{
			skuCode = "coins_10";
		}
		else if (name == buy_coins_11)
		{
			skuCode = "coins_11";
		}
		else if (name == buy_coins_12)
		{
			skuCode = "coins_12";
		}
		else if (name == buy_coins_13)
		{
			skuCode = "coins_13";
		}
		else if (name == buy_coins_14_left)
		{
			skuCode = "coins_14_left";
		}
		else if (name == buy_coins_14_right)
		{
			skuCode = "coins_14_right";
		}
		else if (name == buy_coins_15)
		{
			AndroidManager.GetInstance().MyGetJavaFunc(8);
			skuCode = "coins_15";
		}
		else
		{
			// An unknown name still leaves response_received false, so the shop buttons stay
			// disabled until a callback sets it true.
			skuCode = string.Empty;
			Debug.Log(RuntimeServices.op_Addition("Purchase Name is Wrong: ", name));
		}
	}

	/// <summary>
	/// Result 0 makes inAppbillingCallback grant the product.
	/// </summary>
	public virtual void purchaseCompleteCallback(string productId)
	{
		response_received = true;
		inAppbillingCallback(productId, 0);
		Debug.Log(RuntimeServices.op_Addition("purchaseCompleteCallback  Sucess productId :", productId));
	}

	public virtual void purchaseCancelledCallback(string productId)
	{
		response_received = true;
		responseCode = 1;
		ShowSystemTips(LocaleManager.getLiteral("BUY_CANCEL"));
	}

	public virtual void purchaseErrorCallback(string productId)
	{
		response_received = true;
		responseCode = 1;
	}

	/// <summary>
	/// Result 1 grants nothing; inAppbillingCallback only refreshes the coin count.
	/// </summary>
	public virtual void purchaseRestoreCallbackSingleProduct(string product)
	{
		inAppbillingCallback(product, 1);
	}

	/// <summary>
	/// Parses productList as JSON, coerces it to a UnityScript Array and each element to string,
	/// then grants each id as a completed purchase.
	/// </summary>
	public virtual void purchaseRestoreCallback(string productList)
	{
		object obj = JSONParse.JSONParse(productList);
		if (!(obj is UnityScript.Lang.Array))
		{
			obj = RuntimeServices.Coerce(obj, typeof(UnityScript.Lang.Array));
		}
		UnityScript.Lang.Array products = (UnityScript.Lang.Array)obj;
		for (int i = 0; i < products.Count; i++)
		{
			object productId = products[i];
			if (!(productId is string))
			{
				productId = RuntimeServices.Coerce(productId, typeof(string));
			}
			inAppbillingCallback((string)productId, 0);
		}
	}

	public virtual void productsLoadedCallback()
	{
	}

	/// <summary>
	/// Linear search over ProductsList by name_id; returns the first match, or null when none
	/// matches.
	/// </summary>
	public static InAppProduct getInAppProduct(string productId)
	{
		int index = 0;
		int count = ProductsList.Length;
		while (index < count)
		{
			if (ProductsList[index].name_id == productId)
			{
				return ProductsList[index];
			}
			index++;
		}
		return null;
	}

	/// <summary>
	/// Goes through the shared coins manager, so the total it returns afterwards includes these
	/// coins.
	/// </summary>
	public static void AddCoins(int coins)
	{
		LevelSelection.coins_manager.AwardPoints(coins);
	}

	/// <summary>
	/// Adds the amount (a negative value subtracts) and persists both the count and a timestamp
	/// with a 24-hour clock. The final Save flushes both keys to storage.
	/// </summary>
	public static void AddIntentsLeft(int intntes)
	{
		MainMenu.intents_left += intntes;
		PlayerPrefs.SetInt("intents_left", MainMenu.intents_left);
		MainMenu.intents_left_last_time = DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
		PlayerPrefs.SetString("intentsLeftLastTime", MainMenu.intents_left_last_time);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Result 0 grants the product matching code; result 1 and unknown codes grant nothing and
	/// leave PayResultSuccess unchanged. Every call ends by copying the coin total into
	/// WorldUpdater.
	/// </summary>
	public static void inAppbillingCallback(string code, int result)
	{
		if (result == 0)
		{
			if (code == buy_coins_0)
			{
				// Marks coins_0 as bought, reruns loadItems to hide entry 0 and widen the layout,
				// and persists HadBuyHotSell so Start hides it on the next launch. loadItems needs
				// the arrays allocated in Start.
				isBuyHotSell = true;
				loadItems();
				PlayerPrefs.SetInt("HadBuyHotSell", 1);
				Debug.Log("Awarding 2000 coins");
				LevelSelection.coins_manager.AwardPoints(4000);
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 1.0, AndroidManager.UmengPaySource, 2000.0);
			}
			else if (code == buy_coins_1)
			{
				Debug.Log("Awarding 10000 coins");
				LevelSelection.coins_manager.AwardPoints(10000);
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 6.0, AndroidManager.UmengPaySource, 10000.0);
			}
			else if (code == buy_coins_2)
			{
				Debug.Log("Awarding 20000 coins");
				LevelSelection.coins_manager.AwardPoints(100000);
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 10.0, AndroidManager.UmengPaySource, 20000.0);
			}
			else if (code == buy_coins_3)
			{
				Debug.Log("Awarding 40000 coins");
				LevelSelection.coins_manager.AwardPoints(300000);
				// Only while RMB20FirstPushing is set does this purchase record FirstPayPush.
				if (RMB20FirstPushing)
				{
					RMB20FirstPushing = false;
					PlayerPrefs.SetInt("FirstPayPush", 1);
				}
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 20.0, AndroidManager.UmengPaySource, 50000.0);
			}
			else if (code == buy_coins_4)
			{
				Debug.Log("Awarding 100000 coins");
				LevelSelection.coins_manager.AwardPoints(1000000);
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 28.0, AndroidManager.UmengPaySource, 100000.0);
			}
			else if (code == buy_coins_5)
			{
				Debug.Log("ZBYZ Awarding 2000 coins .......");
				PlayerPrefs.SetInt("isHadZbyz", 1);
				LevelSelection.coins_manager.AwardPoints(2000);
				PayResultSuccess = true;
			}
			else if (code == buy_coins_6)
			{
				Debug.Log("skip ........");
				WorldUpdater.Purches_skipSuccess = true;
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 3.0, AndroidManager.UmengPaySource, "007", 1, 1);
			}
			else if (code == buy_coins_7)
			{
				Debug.Log("open all.....");
				MainMenu.OpenAllPoints();
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 18.0, AndroidManager.UmengPaySource, "008", 1, 1);
			}
			else if (code == buy_coins_8)
			{
				AddIntentsLeft(15);
				// Recomputed from the new count rather than forced true.
				MainMenu.isCanEnterPlay = (MainMenu.intents_left > 0);
				PayResultSuccess = true;
				Debug.Log(RuntimeServices.op_Addition("buy intents Awarding 20 intents .......:", MainMenu.intents_left));
				Umeng.GA.Pay(1.0 * 10.0, AndroidManager.UmengPaySource, "006", 15, 1);
			}
			else if (code == buy_coins_9)
			{
				Debug.Log("get shen hao li bao ....  add 60000 coins");
				LevelSelection.coins_manager.AwardPoints(60000);
				PayResultSuccess = true;
			}
			else if (code == buy_coins_10)
			{
				MainMenu.isCanEnterPlay = true;
				AddIntentsLeft(30);
				LevelSelection.coins_manager.AwardPoints(10000);
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 30.0, AndroidManager.UmengPaySource, 100000.0);
			}
			else if (code == buy_coins_11 || code == buy_coins_12)
			{
				// The key embeds the world index: with WillOpenWorldIndex 3 it is
				// "GoldPayERA3Open". The index is then reset to 0.
				PlayerPrefs.SetInt(RuntimeServices.op_Addition("GoldPayERA", MainMenu.WillOpenWorldIndex).ToString() + "Open", 1);
				PlayerPrefs.Save();
				MainMenu.WillOpenWorldIndex = 0;
				PayResultSuccess = true;
			}
			else if (code == buy_coins_13)
			{
				MainMenu.isCanEnterPlay = true;
				AddIntentsLeft(60);
				LevelSelection.coins_manager.AwardPoints(20000);
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 30.0, AndroidManager.UmengPaySource, 20000.0);
			}
			else if (code == buy_coins_14_left)
			{
				Debug.Log("open left.....");
				MainMenu.OpenAllPoints("left");
				PayResultSuccess = true;
			}
			else if (code == buy_coins_14_right)
			{
				Debug.Log("open right.....");
				MainMenu.OpenAllPoints("right");
				PayResultSuccess = true;
			}
			else if (code == buy_coins_15)
			{
				Debug.Log("无限体力礼包");
				AddIntentsLeft(60);
				// The persisted flag makes BuyTiLiInfiniteLiBao refuse further requests.
				MainMenu.intents_left_infinite = 1;
				LevelSelection.coins_manager.AwardPoints(10000);
				PlayerPrefs.SetInt("intents_left_infinite", 1);
				PlayerPrefs.Save();
				PayResultSuccess = true;
				Umeng.GA.Pay(1.0 * 20.0, AndroidManager.UmengPaySource, "009", 1, 1);
			}
		}
		else if (result == 1)
		{
		}
		// Runs for every result value, so the value in WorldUpdater matches the coins manager even
		// when nothing was granted.
		WorldUpdater.CountMyCoinsNumber = LevelSelection.coins_manager.GetPoints();
	}

	/// <summary>
	/// Immediate-mode panel drawn from OnGUI; label positions are fractions of the screen size. The
	/// one butstyle is reused, with its background swapped before each draw. The textures must be
	/// Texture2D for the casts to succeed.
	/// </summary>
	public virtual void ShowPaySuccessUI()
	{
		Debug.Log("show pay success ui");
		butstyle.normal.background = (Texture2D)tex_successbg;
		GUI.Box(rect_successbg, string.Empty, butstyle);
		MainMenu.showLabel(Screen.width * 0.21f, Screen.height * 0.12f, Screen.width * 0.6f, Screen.height * 0.3f, 90, LocaleManager.getLiteral("PAY_SUCCESSWORDS"));
		MainMenu.showLabel(Screen.width * 0.13f, Screen.height * 0.31f, Screen.width * 0.4f, Screen.height * 0.2f, 50, LocaleManager.getLiteral("PAY_SUCCESSCONTENT0"));
		MainMenu.showLabel(Screen.width * 0.137f, Screen.height * 0.43f, Screen.width * 0.4f, Screen.height * 0.2f, 50, LocaleManager.getLiteral("PAY_SUCCESSCONTENT1"));
		MainMenu.showLabel(Screen.width * 0.13f, Screen.height * 0.5f, Screen.width * 0.7f, Screen.height * 0.2f, 50, LocaleManager.getLiteral("PAY_SUCCESSCONTENT2"));
		butstyle.normal.background = (Texture2D)tex_buttonBack;
		if (GUI.Button(rect_buttonBack, string.Empty, butstyle))
		{
			Debug.Log("back ......");
			PayResultSuccess = false;
			// Reloads the point state from a key built from world and level: world 2, level 5
			// reads "LevelComplete_2_5", defaulting to 0.
			WorldUpdater.curPointState = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("LevelComplete_", MainMenu.currentWorld), "_"), MainMenu.currentLevel), 0);
		}
		butstyle.normal.background = (Texture2D)tex_callphone;
		if (GUI.Button(rect_callphone, string.Empty, butstyle))
		{
			// Only logs; no call is started here.
			Debug.Log("call phone.....");
		}
	}

	public virtual void OnGUI()
	{
		// The main background is drawn only when AndroidManager's current path is 0.
		if (AndroidManager.GetInstance().getCurrentPath() == 0)
		{
			GUI.DrawTexture(rect_mainBg, MainBackground);
		}
		GUI.depth = 100;
		// The success panel takes precedence over the shop; both can't draw in the same pass.
		if (PayResultSuccess)
		{
			ShowPaySuccessUI();
			PayResultSuccess = false;
		}
		else if (is_enabled)
		{
			GUI.color = new Color(0f, 0f, 0f, 0.7f);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), tex_background, ScaleMode.StretchToFill);
			GUI.color = Color.white;
			if (!response_received)
			{
				GUI.enabled = false;
			}
			int index = 0;
			int count = ProductsList.Length;
			while (index < count)
			{
				if (ProductsList[index].name_literal != string.Empty)
				{
					// Entries without a loaded icon get no purchase button; the buy button below
					// has an empty click branch, so purchases start only from the icon.
					if (iconTextures[index] != null)
					{
						butstyle.normal.background = (Texture2D)iconTextures[index];
						if (GUI.Button(rectItems[index], string.Empty, butstyle))
						{
							requestPurchase(ProductsList[index].name_id);
						}
					}
					butstyle.normal.background = (Texture2D)tex_shop_buy;
					if (GUI.Button(rectBtns[index], string.Empty, butstyle))
					{
					}
				}
				index++;
			}
			GUI.enabled = true;
			butstyle.normal.background = (Texture2D)tex_backbutton;
			// Closing shows an ad; if the shop was opened after a failed level, the current scene
			// reloads before the overlay is hidden.
			if (GUI.Button(rect_button_back, string.Empty, butstyle))
			{
				AndroidManager.GetInstance().ShowAD(1);
				Debug.Log("=============9======================");
				if (LevelSelection.isFailedCloseShop)
				{
					LevelSelection.isFailedCloseShop = false;
					Application.LoadLevel(Application.loadedLevelName);
				}
				is_enabled = false;
			}
		}
	}

	public virtual void GetJGButtonVisable(string result)
	{
		// Only "1" sets the flag; other results leave it as it was.
		if (result == "1")
		{
			AndroidManager.isJGVisable = true;
		}
		Debug.Log(RuntimeServices.op_Addition("result:", result));
	}

	/// <summary>
	/// Order matters: isBuyHotSell is read and the three rect and texture arrays are allocated
	/// before loadItems fills them. GetRealRect takes coordinates in a fixed design layout.
	/// </summary>
	public virtual void Start()
	{
		AndroidManager.GetInstance().CallJavaTile();
		rect_mainBg = new Rect(0f, 0f, Screen.width, Screen.height);
		retrieveInAppPrices();
		restorePurchases();
		butstyle = new GUIStyle();
		tex_shop_buy = (Texture)Resources.Load("Buttons/shop_buy");
		tex_backbutton = (Texture)Resources.Load("Buttons/back");
		tex_background = (Texture)Resources.Load("Textures/blackBackGround");
		tex_successbg = (Texture)Resources.Load("Textures/pause_bg");
		rect_successbg = MainMenu.GetRealRect(204, 150, 870, 450);
		tex_buttonBack = (Texture)Resources.Load("Buttons/back");
		rect_buttonBack = MainMenu.GetRealRect(540, 470, 172, 115);
		tex_callphone = (Texture)Resources.Load("Buttons/callphone");
		rect_callphone = MainMenu.GetRealRect(820, 270, 130, 130);
		isBuyHotSell = (PlayerPrefs.GetInt("HadBuyHotSell", 0) == 1);
		if (isBuyHotSell)
		{
			ProductsList[0].name_literal = string.Empty;
		}
		iconTextures = new Texture[ProductsList.Length];
		rectItems = new Rect[ProductsList.Length];
		rectBtns = new Rect[ProductsList.Length];
		loadItems();
		rect_button_back = MainMenu.GetRealRect(26, 619, 113, 69);
	}

	/// <summary>
	/// Places visible entries at x = spacing * index + offsetX. The default layout uses 220 and
	/// 120, giving 120, 340, 560, 780 and 1000. After coins_0 is bought it uses 280 and -155, so
	/// entries 1 to 4 sit at 125, 405, 685 and 965 and hidden entry 0 is skipped. Buy buttons sit
	/// 40 units right at y 490.
	/// </summary>
	public static void loadItems()
	{
		int index = 0;
		int offsetX = 120;
		int spacing = 220;
		if (isBuyHotSell)
		{
			offsetX = -155;
			spacing = 280;
			ProductsList[0].name_literal = string.Empty;
		}
		index = 0;
		int count = ProductsList.Length;
		while (index < count)
		{
			if (ProductsList[index].name_literal != string.Empty)
			{
				rectItems[index] = MainMenu.GetRealRect(spacing * index + offsetX, 150, 200, 420);
				rectBtns[index] = MainMenu.GetRealRect(spacing * index + offsetX + 40, 490, 120, 62);
				iconTextures[index] = (Texture)Resources.Load(RuntimeServices.op_Addition("Textures/", ProductsList[index].icon));
			}
			index++;
		}
	}

	public virtual void Update()
	{
		// realtimeSinceStartup ignores timeScale. If several seconds pass in one frame,
		// SurplusTime still drops by only one, and it never goes below 0.
		if (!GlobalData.isAmazon && Mathf.Floor(Time.realtimeSinceStartup) > (float)this.previousTime)
		{
			this.previousTime = (int)Mathf.Floor(Time.realtimeSinceStartup);
			if (AndroidManager.SurplusTime > 0) AndroidManager.SurplusTime--;
		}
	}

	/// <summary>
	/// Java sends "STATE|detail"; the text must contain a '|' or reading parts[1] throws. Each
	/// terminal state resets AndroidManager.Resulte to "STATE_PENDING" and clears skuCode after its
	/// callback has used it.
	/// </summary>
	public virtual void GetPayResult(string result)
	{
		string[] parts = result.Split("|"[0]);
		string state = parts[0];
		string detail = parts[1];
		Debug.Log(RuntimeServices.op_Addition("GetPayResult:", state));
		// Checked apart from the else-if chain, so it only resets responseCode.
		if (state == "STATE_PENDING")
		{
			responseCode = 1;
			Debug.Log("Unity STATE_PENDING !! Java IAP  Init OK");
		}
		if (state == "STATE_COMPLETE_OK")
		{
			purchaseCompleteCallback(skuCode);
			AndroidManager.GetInstance().Resulte = "STATE_PENDING";
			skuCode = string.Empty;
			PlayerPrefs.SetString("isShowAD", "AD");
			PlayerPrefs.SetString("payPrice", "one");
			Debug.Log("Unity STATE_COMPLETE_OK !!");
		}
		else if (state == "STATE_COMPLETE_PAY")
		{
			Debug.Log("Unity  STATE_COMPLETE_PAY !!");
			// Takes the product from PlayerPrefs rather than skuCode: after
			// requestPurchase("coins_8") it reads "coins_8". It is then set to "one", which
			// matches no product, so a repeated PAY grants nothing.
			skuCode = PlayerPrefs.GetString("payPrice");
			Debug.Log(skuCode);
			purchaseCompleteCallback(skuCode);
			AndroidManager.GetInstance().Resulte = "STATE_PENDING";
			skuCode = string.Empty;
			PlayerPrefs.SetString("payPrice", "one");
		}
		else if (state == "STATE_COMPLETE_CANCEL")
		{
			purchaseCancelledCallback(skuCode);
			AndroidManager.GetInstance().Resulte = "STATE_PENDING";
			skuCode = string.Empty;
			PlayerPrefs.SetString("payPrice", "one");
			AndroidManager.GetInstance().ShowAD(3);
			Debug.Log("Unity STATE_COMPLETE_CANCEL !!");
		}
		else if (state == "STATE_COMPLETE_FAIL")
		{
			purchaseErrorCallback(skuCode);
			AndroidManager.GetInstance().Resulte = "STATE_PENDING";
			skuCode = string.Empty;
			AndroidManager.GetInstance().ShowAD(3);
			PlayerPrefs.SetString("payPrice", "one");
			Debug.Log("Unity STATE_COMPLETE_FAIL !!");
			if (RMB20FirstPushing)
			{
				is_enabled = true;
			}
		}
		else if (state == "STATE_COMPLETE_RESTORE")
		{
			purchaseRestoreCallback(skuCode);
			AndroidManager.GetInstance().Resulte = "STATE_PENDING";
			skuCode = string.Empty;
			Debug.Log("Unity STATE_COMPLETE_RESTORE !!");
		}
		// Cancel follow-ups keyed on MyBuyCode, because skuCode is already cleared. Cancelling
		// coins_13 while GetCurrentSMSCP() is 1 and no game UI shows starts a coins_8 purchase.
		// Cancelling coins_8 in that mode goes back. Cancelling a coins_4 bought with type "102"
		// exits the game.
		if (state == "STATE_COMPLETE_CANCEL")
		{
			if (MyBuyCode == buy_coins_13 && AndroidManager.GetInstance().GetCurrentSMSCP() == 1)
			{
				if (!AndroidManager.GameUIState_showUI)
				{
					WorldUpdater.setAlertType(0);
					requestPurchase(buy_coins_8);
				}
			}
			else if (MyBuyCode == buy_coins_8 && AndroidManager.GetInstance().GetCurrentSMSCP() == 1)
			{
				WorldUpdater.GoBack();
			}
			else if (MyBuyCode == buy_coins_4 && LiBaoType == "102")
			{
				ExitGame();
			}
		}
	}

	/// <summary>
	/// Same linear search as getInAppProduct, with null for ids outside ProductsList.
	/// </summary>
	public static InAppProduct getProductByNameID(string name_id)
	{
		int index = 0;
		int count = ProductsList.Length;
		while (index < count)
		{
			if (ProductsList[index].name_id == name_id)
			{
				return ProductsList[index];
			}
			index++;
		}
		return null;
	}

	public static void retrieveInAppPrices()
	{
	}

	public static void restorePurchases()
	{
	}
}
