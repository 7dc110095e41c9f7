/*
 * Drives the game's front-end menus with Unity's immediate-mode GUI: the static state selects
 * which screen OnGUI draws on each pass, and last_state with time_start drives the half-second
 * slide and fade between screens. Start loads textures, computes layout rects scaled from a base
 * resolution, restores sound, stamina and daily-gift progress from PlayerPrefs, and reports the
 * newest reachable world and level to AndroidManager. Stamina regenerates one point per
 * RecoveryOneIntentLeftTime seconds: a saved timestamp is reconciled at start-up and on resume,
 * and AndroidManager.SurplusTime holds the countdown that intentsTimer turns into new points.
 * Overlays such as the shop, rank list and gift packs are checked first in OnGUI and replace the
 * normal screen, while alerts raised by createAlerta are drawn on top, with static flags choosing
 * the buttons showAlertaWindow offers.
 */
using System;
using UnityEngine;
using Umeng;
using System.Collections; //Needed to use i-tween with C#.

[System.Serializable]
public partial class MainMenu : MonoBehaviour {
	
	
	/// <summary>
	/// Each texture below is assigned in Start by Resources.Load, and most are then used as
	/// GUIStyle backgrounds through a (Texture2D) cast, which throws InvalidCastException if the
	/// loaded asset is a Texture but not a Texture2D. Several fields share one asset, such as
	/// tex_facebook and tex_twitter, which both load "Buttons/levelbg".
	/// </summary>
	Texture tex_mute;
	Texture tex_unmute;
	Texture tex_info;
	Texture tex_facebook;
	Texture tex_twitter;
	Texture tex_gplus;
	Texture tex_playbg;
	Texture tex_alertbg;
	Texture tex_about;
	Texture tex_aboutBtn;
	Texture tex_rankBtn;
	Texture tex_exchangeBtn;
	Texture tex_help;
	Texture tex_helpBtn;
	Texture tex_logo;
	Texture tex_next;
	Texture tex_play;
	Texture tex_addcoins;
	Texture tex_no;
	Texture tex_preview;
	Texture tex_candau;
	Texture tex_noresource;
	Texture tex_lite;
	Texture tex_full_version;
	Texture tex_1_era;
	Texture tex_2_eras;
	Texture tex_delock;
	Texture tex_Ok;
	Texture tex_Cancle;
	Texture tex_get_free;
	Texture tex_unlock;
	Texture tex_recover;
	Texture tex_coins;
	Texture tex_new_levels;
	
	Texture tex_more_games;
	
	private Texture tex_ready3;
	private string gameTipsWords;
	private Texture tex_gameTipsBg;
	private Rect rect_gameTipsBg;
	
	Texture tex_renmetra;
	Texture tex_sentill;
	Texture tex_welcome;
	
	/// <summary>
	/// These rects are produced by GetRealRect in Start, so they are in screen pixels for the
	/// resolution at start-up and are not recomputed if the screen size changes later.
	/// </summary>
	Rect rect_button_mute;
	Rect rect_button_info;
	Rect rect_button_about;
	Rect rect_button_rank;
	Rect rect_button_help;
	Rect rect_button_gplus;
	Rect rect_button_game_center;
	Rect rect_button_game_services;
	float rect_button_game_services_main_w;
	float rect_button_game_services_main_h;
	float rect_button_game_services_main_x;
	float rect_button_game_services_main_y;
	Rect rect_button_achievements;
	Rect rect_button_leaderboards;
	Rect rect_button_logout;
	Rect rect_button_play;
	Rect rect_logo;
	Rect rect_next;
	Rect rect_preview;

	Rect rect_ok;
	Rect rect_no;
	
	Rect rect_levels;
	
	Rect rect_more_games;
	Rect rect_lite;
	Rect rect_full_version;
	GUIStyle butstyle;
	Rect rect_full;
	Rect rect_renmetra;
	Rect rect_welcome;
	
	GUIStyle buttonstyle;
	GUIStyle playbuttonstyle;
	GUIStyle logostyle;
	
	/// <summary>
	/// 0 means muted, 1 means sound on; Start reads it from the "GameAudio" key with a default of
	/// 1, and the mute button in drawMainMenu toggles and saves it.
	/// </summary>
	int audio_active = 0;

	/// <summary>
	/// Selects the screen OnGUI draws: 0 info and login, 1 home entry with the daily gift, 2 main
	/// menu, 3 world selection, 4 level grid, 5 and 6 preview, 7 coin purchase, 8 unlock offer, 9
	/// credits, 10 credits start, 11 help, 12 about. Because it is static, a value set by static
	/// callers such as loadNextLevel is still in place when this menu runs again after a scene
	/// load.
	/// </summary>
	[System.NonSerialized] public static int state = 0;
	/// <summary>
	/// The screen shown before state; OnGUI reads it together with time_start to choose the
	/// transition. For example, state 4 with last_state 3 slides the world selection out to the
	/// left before the level grid fades in.
	/// </summary>
	[System.NonSerialized] static int last_state = 0;

	[System.NonSerialized] static int unlocking_level = -1;
	
	/// <summary>
	/// Time.realtimeSinceStartup at the last screen change. OnGUI turns the elapsed seconds into
	/// transition progress, and the Escape handler in Update ignores presses that come less than
	/// one second after it.
	/// </summary>
	[System.NonSerialized] static float time_start = 0;

	/// <summary>
	/// Static, so the one-time set-up in Start (coin manager, daily rewards, analytics) happens
	/// once per run, although Start executes every time this component starts.
	/// </summary>
	[System.NonSerialized] static bool fistTime = true;

	/// <summary>
	/// Cap for stamina, and the value used when nothing is saved under "intents_left"; regeneration
	/// stops once intents_left reaches it.
	/// </summary>
	[System.NonSerialized]public static int DefaultIntentsLeft = 50;
	/// <summary>
	/// Seconds needed to regenerate one stamina point. With 360, an absence of 1000 seconds yields
	/// 2 points and leaves 280 seconds toward the third.
	/// </summary>
	[System.NonSerialized]public static int RecoveryOneIntentLeftTime = 360; //360;

	/// <summary>
	/// Both hold timestamps in the "yyyy-MM-dd H:mm:ss" form. The old one is what Start read from
	/// "intentsLeftLastTime"; the other is the current reference time, taken from the server or the
	/// device clock and saved back under the same key.
	/// </summary>
	[System.NonSerialized]public static string old_intents_left_last_time = string.Empty;
	[System.NonSerialized]public static string intents_left_last_time = string.Empty;

	[System.NonSerialized]public static string MyPlayerName = string.Empty;

	/// <summary>
	/// One-shot parameters for showLabel. Set them just before each call, because showLabel resets
	/// them to MiddleCenter and white when it returns.
	/// </summary>
	[System.NonSerialized]public static TextAnchor default_anchor = TextAnchor.MiddleCenter;
	[System.NonSerialized]public static Color default_color = Color.white;
	/// <summary>
	/// Created lazily by the first showLabel call, whose fs becomes the font size for every later
	/// label; later labels differ in size only through the GUI.matrix scale that showLabel applies.
	/// </summary>
	[System.NonSerialized]public static GUIStyle textstyle;
	
	Texture[] tex_worlds;
	
	/// <summary>
	/// Layout metrics shared by several draw methods. Start seeds bw and bm from the screen height,
	/// but drawWorldSelection and drawLevelSelection overwrite bw, bh and bm on every call, so
	/// their values depend on which screen drew last.
	/// </summary>
	float bw;
	[System.NonSerialized]static float bm;
	
	float bh;
	
	float bm2;
	float bm3;
	
	/// <summary>
	/// Horizontal pitch of the world cards, minus the margin, computed once in Start. Update,
	/// loadNextLevel and drawProposeUnlock all convert a world index into a scroll offset as the
	/// index times (bw_w+bm).
	/// </summary>
	[System.NonSerialized]static float bw_w;

	Texture tex_level_complete;
	Texture tex_level_blocked;
	Texture tex_level_blocked_grey;
	Texture tex_star;
	
	Texture tex_backbutton;
	
	Rect rect_level;
	Rect rect_star;
	Rect rect_button_back;
	
	Rect rect_alertBg;
	Rect rect_bg;
	Rect rect_bg3;
	
	GUIStyle levelbuttonstyle;
	GUIStyle starstyle;
	
	/// <summary>
	/// Set to the chosen level number when a playable level button is pressed. While it is above
	/// zero, drawLevelSelection draws the loading overlay and loads the scene after two seconds.
	/// </summary>
	int next_level = 0;
	float next_level_time = 0;
	
	[System.NonSerialized]static public int currentWorld = 0;
	[System.NonSerialized]
	static public int currentLevel = 0;
	
	/// <summary>
	/// scrollOffset is the committed horizontal scroll in pixels and scrollCurrent the delta of a
	/// drag in progress. scrollDest is the snapped target, and lastCw is the last snapped world
	/// position, stored as zero or a negative world index.
	/// </summary>
	[System.NonSerialized]static float scrollOffset = 0;
	[System.NonSerialized]static float scrollCurrent = 0;
	float scrollStart = 0;
	bool scrolling = false;
	[System.NonSerialized]
	static float scrollDest = 0;
	float lastCw = 0;
	
	AudioClip click_clip;
	AudioClip error_clip;
	
	/// <summary>
	/// Alert dialog state. While alerta_visible is true, OnGUI disables the screen behind the
	/// alert; alerta_buttons false gives a single next button, and alerta_result keeps which button
	/// closed the last yes/no alert.
	/// </summary>
	[System.NonSerialized]static bool alerta_visible = false;
	[System.NonSerialized]static string alerta_text;
	[System.NonSerialized]
	static public bool alerta_buttons = false;
	[System.NonSerialized]static public bool alerta_buttons_Buy = false;

	/// <summary>
	/// These flags choose the button pair showAlertaWindow offers. They are tested in a fixed
	/// order, so the first one set wins, and closeAlerta clears them all together.
	/// </summary>
	[System.NonSerialized]static public bool mERA_buttons = false;
	[System.NonSerialized]static public bool mERA_buttons_Buy = false;
	[System.NonSerialized]static public bool mERA_buttons_buyIntents = false;
	[System.NonSerialized]static public bool mERA_buttons_openAll = false;
	[System.NonSerialized]static public bool mERA_buttons_openLeft = false;
	[System.NonSerialized]static public bool mERA_buttons_openRight = false;
	/// <summary>
	/// Read only in the mERA_buttons branch of showAlertaWindow, where the values 1 to 4 pick which
	/// download scene the confirm button loads.
	/// </summary>
	[System.NonSerialized]static public int mERA_State = 0;
	[System.NonSerialized]static bool mERA_buttons_buycoins = false;
	[System.NonSerialized]static bool mERA_buttons_unlockworld = false;
	[System.NonSerialized]
	static bool alerta_result = false;
	[System.NonSerialized]static bool alerta_waiting = false;
	
	Rect rect_openNewWorld_alertBg;
	
	[System.NonSerialized]
	static public int WillOpenWorldIndex = 0;

	private bool all_black = false;
	private bool is_changingScene = false;
	/// <summary>
	/// When true, drawMainMenu waits for the alert to close, then quits if alerta_result is true;
	/// otherwise it clears the flag and offers the daily gift if today's has not been claimed.
	/// </summary>
	[System.NonSerialized]
	static public bool waiting_result = false;
	private bool waiting_open_all = false;
	[System.NonSerialized]
	static public bool open_allpoints = false;
	
	[System.NonSerialized]
	private static bool show_preview_full = false;
	
	[System.NonSerialized]static public bool world_unlocked = false;
	
	/// <summary>
	/// World index remembered when a locked level sends the player to the coin purchase screen
	/// (state 7); the unlock button there copies it back into currentWorld.
	/// </summary>
	private int world_selected_to_purchase = -1;
	
	[System.NonSerialized]static bool promo_shown = false;
	

	[System.NonSerialized]static public bool isCanEnterPlay = false;
	private Texture txtBanner;
	private Rect rectBanner;
	private Rect rectTextBanner;
	private int correctInit = 0;
	
	[System.NonSerialized]static string mile_separator;
	
	#region wxshare system~~~
	Texture tex_wxsharebtn;
	Rect rect_wxsharebtn;
	#endregion
	
	/// <summary>
	/// Start appends each of the four file names to obbPathmnt and loads a bundle only when that
	/// file exists and its LoadComplete flag is 1.
	/// </summary>
	private string obbPath = GlobalData.LoadOBBPath;
	private string obbPathmnt = GlobalData.LoadOBBPathmnt;
	private string obb0 = GlobalData.OBBName0;
	private string obb1 = GlobalData.OBBName1;
	private string obb2 = GlobalData.OBBName2;
	private string obb3 = GlobalData.OBBName3;
	
	private string mainpath0;
	private string mainpath1;
	private string mainpath2;
	private string mainpath3;
	private string expPath;
	
	#region 新添加的变化数值
	private Texture tex_leftTopBg;
	private Texture tex_rightTopBg;
	private Rect   rect_rightTopBg;
	private Rect   rect_leftTopBg;
	
	private Texture tex_gold;
	private Texture tex_shopButton;
	private Rect rect_shopButton;

	private Texture tex_exchangecode;
	private Rect rect_exchangecode;
	private string str_exchangecode = string.Empty;

	//Rank Info
	[System.NonSerialized]
	public static bool isShowPlayerRank = false;
	private Texture tex_pRank_bg;
	private Rect rect_pRank_bg;

	
	/// <summary>
	/// Stamina pack overlay; while it is true, OnGUI draws only showTLLiBao.
	/// </summary>
	private  bool isShowTLLiBao = false;
	private  Texture  tex_tllibaobg_18RMB;
	private  Texture  tex_tllibaobg_30RMB;
	
	/// <summary>
	/// A value of 1 selects tex_tllibaobg_30RMB as the overlay background and any other value
	/// selects tex_tllibaobg_18RMB; cancelling the overlay resets it to 1.
	/// </summary>
	private int TLLiBaoType = 1; //30RMB is base..	
	
	private Texture tex_shlibaobg;
	private Texture tex_shlibaobg_28RMB;
	
	private Rect rect_shlibaobg;
	private Rect rect_quxiao;	
	private Rect rect_buchong;

	/// <summary>
	/// ShowSHLiBaoCode records how the pack overlay was opened and decides what cancelling does in
	/// showSHLiBao: 1 reopens the shop, 2 clears isShowEnterSHLiBao and 3 exits the game.
	/// showEnterSHLiBao sets it to 2 and showExitFrontSHLiBao sets it to 3.
	/// </summary>
	private bool isShowSHLiBao = false;
	private bool isShowEnterSHLiBao = false;
	private int  ShowSHLiBaoCode = 0;
	#endregion
	
	#region 体力值
	/// <summary>
	/// Stamina count and its unlimited flag, both loaded in Start. When intents_left_infinite is 1,
	/// entering a level spends nothing and the top-left label shows the unlimited text.
	/// </summary>
	[System.NonSerialized]
	public static int intents_left = 0;
	[System.NonSerialized]
	public static int intents_left_infinite = 0;
	private Rect intents_rect;
	
	private Texture tex_intent_no;
	private Texture tex_intent_yes;
	
	private Texture tex_buyintentsleftbtn;
	private Rect rect_button_buyintentsleft;
	#endregion
	
	#region 每日奖励
	/// <summary>
	/// Four entries, one per world: 3 when that world's stars reach GlobalData.FreeOpenWorldStars,
	/// otherwise 1. getNewWorldId treats 3 as opening the following world.
	/// </summary>
	private int[] WorldHadStarsNumber;
	private bool IsShowDayGift = false;
	private Texture tex_hadGetIcon;
	private Rect rect_allGifts;
	private Rect[] rect_hadGetIcon;
	private Texture[] tex_gifticons;
	private Texture tex_logingift_bg;
	private Rect rect_logingift_bg;
	private Texture tex_getgift_btn;
	private Rect rect_getgift_btn;
	/// <summary>
	/// Number of daily gifts claimed so far, from 0 to 7, saved under "GetGiftTimes". It indexes
	/// both the reward table in getTodayGift and the icon array.
	/// </summary>
	private int HadGetGiftTimes = 0;
	private int UnDiaplayTime = 0;
	
	#endregion
	
	#region 百度认证系统~~
	[System.NonSerialized]
	public static bool  firstStart = false;
	[System.NonSerialized]
	public static bool  InitBaiduSDK = false;
	private bool isBannerShow = false;
	private Texture tex_gameInfo;
	private Texture tex_loginGame;
	private Rect rect_gameInfo;
	private Rect rect_loginGame;
	private Texture tex_jg;
	private Rect rect_jg;
	#endregion
	
	/// <summary>
	/// Screen size divided by the base layout size, set at the start of Start. Every GetRealRect
	/// call depends on these factors, so no rect may be computed before they are set.
	/// </summary>
	[System.NonSerialized]
	private static float m_fScaleWidth;
	[System.NonSerialized]
	private static float m_fScaleHeight;

	/// <summary>
	/// Frame counter: Update adds one per frame and copies the count into fps each time
	/// updateInterval seconds have passed.
	/// </summary>
	private int frames = 0;
	private int fps;
	private float updateInterval = 1.0f;
	private double lastInterval;

	private bool oneTimeLoadGCData = false;
	[System.NonSerialized]
	public static bool isReturnFirstScenes = false;

	void Awake() 
	{
	}

	/// <summary>
	/// Maps a rectangle given in base-layout units to screen pixels, scaling each axis separately.
	/// If the screen is 1.5 times the base width, GetRealRect(40,601,115,112) starts at x 60 and is
	/// 172.5 wide.
	/// </summary>
	public static Rect GetRealRect(float x, float y, float width, float height)
	{
		return new Rect(x*m_fScaleWidth,y*m_fScaleHeight,width*m_fScaleWidth,height*m_fScaleHeight);
	}

	public string getTipWords()
	{
		// Random.Range with integers excludes the upper bound, so the key is one of TIPS_WORDS0 to
		// TIPS_WORDS4. drawLevelSelection looks it up through LocaleManager to show the loading
		// tip.
		return ""+"TIPS_WORDS"+UnityEngine.Random.Range(0,5);
	}
	public string getImageName()
	{
		return "future_01";
	}
	//http获取服务器时间
	public void getServerDate()
	{
		// Only starts the request; the stamina reconciliation happens in
		// WaitForRequestGetServerTime once the response arrives.
		WWW response = new WWW(GlobalData.ServerDateURL);
		StartCoroutine(WaitForRequestGetServerTime(response));
	}

	//游戏暂停以后返回此函数
	public void OnApplicationPause(bool pauseStatus){
		// On resume (pauseStatus false), credits stamina for the time spent away, using the device
		// clock. Whole periods since the saved timestamp become points, capped at
		// DefaultIntentsLeft, and the timestamp moves back by the unused remainder. With 1000
		// seconds away and 360 per point, 2 points are added, the timestamp becomes now minus 280
		// seconds and the countdown is set to 80.
		if(!pauseStatus)
		{
			Debug.Log("############# "+pauseStatus);
			//游戏暂停以后返回游戏获取时间差，如果大于中间时间就把该程序增加体力值

			string current_serverTime = System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
			// An empty value means no reference time has been saved yet, so there is nothing to
			// credit.
			string pauseTimes = PlayerPrefs.GetString("intentsLeftLastTime", string.Empty);         //内存中自带的最后时间
			if(pauseTimes == string.Empty)
				return;
			double addSeconds =System.DateTime.Parse(current_serverTime).Subtract(System.DateTime.Parse(pauseTimes)).TotalSeconds;
			int needIntents = (int)(addSeconds/RecoveryOneIntentLeftTime);
			int left_seconds = (int)(addSeconds % RecoveryOneIntentLeftTime);
			if(needIntents>=1)
			{
				if(intents_left+needIntents>DefaultIntentsLeft)
				{
					intents_left = DefaultIntentsLeft;
				}
				else
				{	
					intents_left += needIntents;
				}
				PlayerPrefs.SetInt("intents_left",intents_left);
				// Keeping the remainder in the saved time means partial progress toward the next
				// point is not lost at the next reconciliation.
				PlayerPrefs.SetString("intentsLeftLastTime",System.DateTime.Parse(current_serverTime).AddSeconds(-left_seconds).ToString("yyyy-MM-dd H:mm:ss"));

				PlayerPrefs.Save();
			}

			// Seconds until the next point: the period minus the time already accumulated toward
			// it.
			if(intents_left<DefaultIntentsLeft)
			{
				AndroidManager.SurplusTime = RecoveryOneIntentLeftTime - left_seconds;
			}
		}	
	}
	
	/// <summary>
	/// Waits for the server time, falling back to the device clock on an error and otherwise taking
	/// the response text as the date. It then credits points for the time since the timestamp Start
	/// loaded, with the same cap and remainder handling as OnApplicationPause, and saves both
	/// values.
	/// </summary>
	public IEnumerator WaitForRequestGetServerTime(WWW response)
	{
		yield return response;
		bool canGetServerTime = false;
		if(response.error != null)
		{
			Debug.Log("Error:"+response.error);
			canGetServerTime = false;
			intents_left_last_time = System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
		}else{
			intents_left_last_time = response.text;
			canGetServerTime = true;
			
		}//得到当前服务器时间

		// Stays at the full period when either timestamp is empty, so no points are added in that
		// case.
		int curSurplusTime = RecoveryOneIntentLeftTime;
		if(intents_left_last_time!=string.Empty && old_intents_left_last_time!=string.Empty)
		{
			double passTime = System.DateTime.Parse(intents_left_last_time).Subtract(System.DateTime.Parse(old_intents_left_last_time)).TotalSeconds;
			Debug.Log("pass time :"+passTime);
			int hadGetLeft = (int)(passTime/RecoveryOneIntentLeftTime);
			curSurplusTime = (int)(passTime % RecoveryOneIntentLeftTime);
			if(hadGetLeft>=1)
			{
				if(intents_left+hadGetLeft>DefaultIntentsLeft)
				{
					intents_left = DefaultIntentsLeft;
				}
				else
				{	intents_left += hadGetLeft;
				}
				Debug.Log("will add "+hadGetLeft+" left....time:"+intents_left_last_time+" current left is "+intents_left);
				// Moves the reference back by the remainder; for a passTime of 1000, the saved
				// time is 280 seconds before the server time.
				intents_left_last_time = System.DateTime.Parse(intents_left_last_time).AddSeconds(-curSurplusTime).ToString("yyyy-MM-dd H:mm:ss");
				PlayerPrefs.SetInt("intents_left",intents_left);
				PlayerPrefs.SetString("intentsLeftLastTime",intents_left_last_time);
				PlayerPrefs.Save();
			}
	}
		// Fills the countdown only when it is not already running, so a countdown set by
		// OnApplicationPause is kept; for a remainder of 280 it becomes 80.
		if(intents_left<DefaultIntentsLeft && AndroidManager.SurplusTime <= 0)
		{
			AndroidManager.SurplusTime = RecoveryOneIntentLeftTime-curSurplusTime;
		}
	}
	
	public void LoadCurrentWorldOBB(int worldIndex){}
	public void UnLoadCurrentWorldOBB(int worldIndex){}
	
	//启动
	void Start () {
		Debug.Log("首页场景");
		m_fScaleWidth = (float)Screen.width/GlobalData.BaseWidth;
		m_fScaleHeight = (float)Screen.height/GlobalData.BaseHeight;
		LocaleManager.loadCurrentLocale();   //加载配置文件

		/*
		 * ============下载E文件添加的路径判断============
		 */
		expPath = obbPathmnt;
		mainpath0 = expPath + obb0;
		mainpath1 = expPath + obb1;
		mainpath2 = expPath + obb2;
		mainpath3 = expPath + obb3;
		if(System.IO.File.Exists(mainpath0)&& PlayerPrefs.GetInt("LoadComplete0",0) == 1){
			StartCoroutine(DownloadObb0.OnLoadAssetBundle(mainpath0));
		}
		if(System.IO.File.Exists(mainpath1)&& PlayerPrefs.GetInt("LoadComplete1",0) == 1){
			StartCoroutine(DownloadObb0.OnLoadAssetBundle(mainpath1));
		}
		if(System.IO.File.Exists(mainpath2)&& PlayerPrefs.GetInt("LoadComplete2",0) == 1){
			StartCoroutine(DownloadObb0.OnLoadAssetBundle(mainpath2));
		}
		if(System.IO.File.Exists(mainpath3)&& PlayerPrefs.GetInt("LoadComplete3",0) == 1){
			StartCoroutine(DownloadObb0.OnLoadAssetBundle(mainpath3));
		}
		
		mile_separator = LocaleManager.getLiteral("mile_separator");
		
		Application.targetFrameRate = 30;
		
		// Attaches the current thread to the Java VM so that later JNI calls made through
		// AndroidManager can run.
		if (Application.platform == RuntimePlatform.Android)
			AndroidJNI.AttachCurrentThread();
		
		// The login screen (state 0) starts the music itself in OnGUI, so here it plays only when
		// returning to a later screen.
		if (state>0)
			audio.Play();
		
		/*
		 * 点击后处理的提示
		 */
		click_clip = (AudioClip)Resources.Load("Audio/click", typeof(AudioClip));
		//点击错误
		error_clip = (AudioClip)Resources.Load("Audio/error", typeof(AudioClip));
		

		/*
		 * 获取游戏的音乐设置
		 */
		audio_active = PlayerPrefs.GetInt("GameAudio",1);

		// Muting both zeroes the listener volume and pauses the listener; the mute button in
		// drawMainMenu applies the same pair.
		if(audio_active == 0)
		{
			AudioListener.volume = 0;
			AudioListener.pause = true;
		}else{
			AudioListener.volume = 1;
			AudioListener.pause = false;
		}
		
		PlayerPrefs.SetInt("GameAudio",audio_active);
		PlayerPrefs.Save();
		
		//依次取出world中的星星数
		int i = 0;
		// getNewWorldId reads index i-1 for i up to LevelCount.Length-1, so it stays within these
		// four entries only while there are at most five worlds.
		WorldHadStarsNumber = new int[4];
		for (i = 0; i < WorldHadStarsNumber.Length; i++)
		{
			int temp = AndroidManager.GetInstance().getStarsNumberWithWorldId(i);
			if(temp >= GlobalData.FreeOpenWorldStars)
			{
				WorldHadStarsNumber[i] = 3;
			}else{
				WorldHadStarsNumber[i] = 1;
			}
		}

		///获取内存中存的上一次时间
		old_intents_left_last_time = PlayerPrefs.GetString("intentsLeftLastTime",string.Empty);
		Debug.Log( "!!!!!!!!!!!!!!!!!!!!!!"+old_intents_left_last_time);
		
		// Saving the value back right away makes the key exist even on a first run.
		intents_left = PlayerPrefs.GetInt("intents_left",DefaultIntentsLeft);	//intents_left:体力值
		intents_left_infinite = PlayerPrefs.GetInt("intents_left_infinite",0);
		
		PlayerPrefs.SetInt("intents_left",intents_left);
		PlayerPrefs.Save();

		// At the cap nothing regenerates, so the server time is needed only below it.
		if(intents_left < DefaultIntentsLeft)
		{
			getServerDate();	//获取最新的服务器时间给予体力值
		}

		intents_rect = GetRealRect(230,6,51,51);
		tex_intent_no = (Texture)Resources.Load("Buttons/vida_lost");
		tex_intent_yes = (Texture)Resources.Load("Buttons/vida_on");
		
		#region //新加的
		butstyle = new GUIStyle();
		tex_leftTopBg = (Texture)Resources.Load("Textures/bg_lefttopbk");
		rect_leftTopBg = GetRealRect (0,0,576,106);
		
		tex_rightTopBg = (Texture)Resources.Load("Textures/bg_righttopbk");
		rect_rightTopBg = GetRealRect (832,0,480,106);
		
		
		tex_gold = (Texture)Resources.Load("Buttons/gold");
		
		tex_shopButton = (Texture)Resources.Load("Buttons/shop");
		rect_shopButton = GetRealRect (1150,12,113,62);

		tex_buyintentsleftbtn = (Texture)Resources.Load("Buttons/buytrain");
		rect_button_buyintentsleft = GetRealRect (410,12,128,62);
		
		//Player Rank Info
		tex_pRank_bg = (Texture)Resources.Load("Textures/rankinglist");
		rect_pRank_bg = GetRealRect (140,40,1026.9f,610.4f);   //1026.9*610.4
		
		isShowPlayerRank = false;
		
		//ti li li bao
		tex_tllibaobg_18RMB = (Texture)Resources.Load("Textures/chaozhitili");
		tex_tllibaobg_30RMB = (Texture)Resources.Load("Textures/wuxiantili_20rmb2");
		tex_shlibaobg_28RMB = (Texture)Resources.Load("Textures/shenhaolibao_28rmb");
		
		rect_shlibaobg = GetRealRect (250,100,825,555);
		rect_buchong = GetRealRect (810,525,140,82);
		rect_quxiao = GetRealRect (420,525,140,82);

		//wxshare
		tex_wxsharebtn = (Texture)Resources.Load("Buttons/wxshare");
		
		//玩家认证
		tex_gameInfo = (Texture)Resources.Load("Textures/infogame");
		tex_loginGame = (Texture)Resources.Load("Buttons/play_entergame");
		rect_gameInfo = GetRealRect (200,70,860,586);
		rect_loginGame = GetRealRect (1060,620,210,80);
		
		tex_jg = (Texture)Resources.Load("Buttons/jg_btn");
		rect_jg = GetRealRect (850,295,300,100);
		#endregion
		
		tex_mute = (Texture)Resources.Load("Buttons/mute");
		tex_unmute = (Texture)Resources.Load("Buttons/unmute");
		tex_facebook = (Texture)Resources.Load("Buttons/levelbg");
		tex_twitter = (Texture)Resources.Load("Buttons/levelbg");
		tex_gplus = (Texture)Resources.Load("Buttons/plus");
		
		tex_next = (Texture)Resources.Load("Buttons/next");
		
		tex_play = (Texture)Resources.Load("Buttons/play");
		
		tex_addcoins = (Texture)Resources.Load("Buttons/alert_buy2");
		tex_no = (Texture)Resources.Load("Buttons/no");
		tex_preview = (Texture)Resources.Load("Textures/final_demo");
		tex_candau = (Texture)Resources.Load("Buttons/candau");
		
		tex_noresource = (Texture)Resources.Load("Buttons/noresource");
		
		
		tex_ready3 = (Texture)Resources.Load("Textures/ready_bg3");
		
		float h= Screen.width*0.5f;
		float w = h*tex_ready3.height/tex_ready3.width;
		
		rect_bg3 = GetRealRect (640,-86,640,190);
		
		tex_alertbg = (Texture)Resources.Load("Textures/pause_bg");
		tex_about = (Texture)Resources.Load("Textures/about"); //关于我们背景图片更换
		tex_info = (Texture)Resources.Load("Textures/infobg");
		tex_help = (Texture)Resources.Load("Textures/help");   //使用说明背景图片更换
		tex_helpBtn = (Texture)Resources.Load("Buttons/help");
		
		tex_playbg = (Texture)Resources.Load("Buttons/playbg");
		tex_logo = (Texture)Resources.Load("Buttons/logo_tc");
		tex_exchangecode = (Texture)Resources.Load("Buttons/conversion");
		
		gameTipsWords = getTipWords();
		tex_gameTipsBg = (Texture)Resources.Load("Textures/blackBackGround");
		rect_gameTipsBg = GetRealRect(0,460,1280,200);
		                           
		tex_renmetra = (Texture)Resources.Load("Textures/"+ getImageName());
		tex_sentill = (Texture)Resources.Load("Textures/sentill");
		tex_welcome = (Texture)Resources.Load("Textures/future_01");
		
		tex_1_era = (Texture)Resources.Load("Buttons/1_era");
		tex_2_eras = (Texture)Resources.Load("Buttons/2_eras");
		
		tex_delock = (Texture)Resources.Load("Buttons/deblocking");
		tex_Ok = (Texture)Resources.Load("Buttons/play");
		tex_Cancle = (Texture)Resources.Load("Buttons/cancle");
		tex_get_free = (Texture)Resources.Load("Buttons/get_free");
		
		tex_unlock	= (Texture)Resources.Load("Buttons/unlock_era");
		tex_recover	= (Texture)Resources.Load("Buttons/recover");
		
		tex_coins	= (Texture)Resources.Load("Buttons/gold");
		
		tex_new_levels	= (Texture)Resources.Load("Buttons/new_levels");
		
		rect_levels = GetRealRect(0,0,1,1);
		
		rect_bg = GetRealRect(128,72,1024,672);			//装饰东西的背景
		rect_alertBg = GetRealRect(344,175,604,361);	//解锁警告信息背景框
		rect_openNewWorld_alertBg = GetRealRect(325,154,650,361);
		
		// One card texture per world, loaded from the names in LevelSelection.LevelButton;
		// drawWorldSelection takes its aspect ratio from tex_worlds[0].
		tex_worlds = new Texture[LevelSelection.LevelCount.Length];
		for (i = 0; i < LevelSelection.LevelCount.Length; i++)
			tex_worlds[i] = (Texture)Resources.Load("Worlds/"+LevelSelection.LevelButton[i]);
		
		bw = Screen.height*0.15f;
		bm = Screen.height*0.015f;
		
		
		//全局的设置选项：
		rect_button_mute = GetRealRect(40,601,115,112);
		rect_button_info = GetRealRect(40,482,115,112);

		bw = Screen.height*0.15f;
		bm = Screen.height*0.015f;
		rect_button_rank = GetRealRect(340,600,115,112);
		rect_button_help = GetRealRect(190,600,115,112);

		rect_wxsharebtn = GetRealRect(500,620,199,57);
		
		rect_button_gplus = GetRealRect(924,601,108,108);

		//google登陆相关
		rect_button_game_center = GetRealRect(804,601,108,108);
		rect_button_achievements =GetRealRect(11,11,108,108);
		rect_button_leaderboards = GetRealRect(11,130,108,108);
		rect_button_logout = GetRealRect(11,248,108,108);
		
		float ui,um,uw,uh;
		
		ui = Screen.width;
		uh = ui*tex_renmetra.height/tex_renmetra.width;
		um = (Screen.height-uh)/2;
		
		rect_renmetra = GetRealRect(0,40,1280,640);
		
		ui = Screen.width;
		uh = ui*tex_welcome.height/tex_welcome.width;
		um = (Screen.height-uh)/2;
		rect_welcome = GetRealRect(0,0,1280,720);
		
		rect_full = GetRealRect(0,0,1280,720);
		
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;
		
		playbuttonstyle = new GUIStyle();
		playbuttonstyle.normal.textColor = Color.white;
		playbuttonstyle.normal.background = (Texture2D)tex_playbg;
		playbuttonstyle.alignment = TextAnchor.MiddleCenter;
		playbuttonstyle.fontSize = 60;
		
		rect_button_play = GetRealRect(850,420,308,131);

		//游戏英文名字图
		logostyle = new GUIStyle();
		logostyle.normal.background = (Texture2D)tex_logo;
		rect_logo = GetRealRect(50,40,640,220);	//148,-400,984,430
		
		tex_level_complete = (Texture)Resources.Load("Buttons/levelbg");
		tex_level_blocked = (Texture)Resources.Load("Buttons/levelblockbg");
		tex_level_blocked_grey = (Texture)Resources.Load("Buttons/levelblockbg_grey");
		tex_star = (Texture)Resources.Load("Buttons/star");
		tex_backbutton = (Texture)Resources.Load("Buttons/back");
		
		//预览界面的大小
		rect_preview = GetRealRect(161,72,958,576);
		rect_button_back = GetRealRect(518,570,173,95);
		rect_next = GetRealRect(582,432,115,115);
		
		rect_ok = GetRealRect(720,410,140,80);
		rect_no=  GetRealRect(420,410,140,80);

		levelbuttonstyle = new GUIStyle();
		levelbuttonstyle.normal.textColor = Color.white;
		levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
		levelbuttonstyle.alignment = TextAnchor.UpperCenter;
		// bh has not been assigned yet at this point, so the top padding starts at 0.
		// drawLevelSelection reassigns both paddings on each call from the previous values of bh
		// and bw.
		levelbuttonstyle.padding.top = (int)(bh*0.3f);
		levelbuttonstyle.padding.right = (int)(bw*0.2f);
		
		// On a 1280x720 screen bm is 10.8, so bw_w is (1280-54)/1.8, about 681 pixels.
		bw_w = (Screen.width-bm*2-bm*3)/1.8f;
		
		time_start = Time.realtimeSinceStartup;
		
		Time.timeScale = 1;
		#region 统计数据
		//获取已经加载过的次数
		int e_num = PlayerPrefs.GetInt("NumExecutions", 0);
		// Runs once per process, because fistTime is static and is cleared at the end of the
		// block.
		if (fistTime) 
		{ 
			Debug.Log("fistTime in MainMenu");
			
			LevelSelection.coins_manager = new PointsManager("secret_key","PendingUpdate");
			GetComponent<DailyRewards>().init();
			
			e_num++;
			PlayerPrefs.SetInt("NumExecutions", e_num);
			PlayerPrefs.Save();
			
			
			//统计初始化
			Umeng.Analytics.StartWithAppKeyAndChannelId(GlobalData.UmengAppKey,AndroidManager.GetInstance().getGameConfigChannel());
			Umeng.Analytics.SetLogEnabled(false);
			
			//添加UID
			string player = "" + SystemInfo.deviceUniqueIdentifier.GetHashCode();
			// A hash of the device identifier, as text, is the analytics profile id; getRankInfo
			// sends the same hash as its "imie" field.
			Umeng.GA.ProfileSignIn(player);
			
			fistTime = false;
		} 
		
		
		// The claim flag is keyed by month and day, so getTodayGift and drawMainMenu must build
		// exactly the same key.
		string todaystring = "time_"+System.DateTime.Now.Month+"_"+System.DateTime.Now.Day;
		int ishadgottoday = PlayerPrefs.GetInt(todaystring,0);
		
		
		HadGetGiftTimes = PlayerPrefs.GetInt("GetGiftTimes",0);
		
		tex_logingift_bg = (Texture)Resources.Load("Textures/logingift_bg");
		rect_logingift_bg = GetRealRect(0,160,1280,300);
		
		tex_getgift_btn = (Texture)Resources.Load("Buttons/logingift_getbtn");
		rect_getgift_btn = GetRealRect(533,460,220,90);

		tex_hadGetIcon = (Texture)Resources.Load("Textures/giftgot");	
		rect_allGifts = GetRealRect(70,283,1127,154);


		// The gift screen is shown when fewer than seven days have been claimed and today's key is
		// still 0.
		if(HadGetGiftTimes <7 && ishadgottoday == 0)	//没有到7天的登陆标记，且上次没有领取今天的奖励
		{
			IsShowDayGift = true;
		}
		
		rect_hadGetIcon = new Rect[7];
		tex_gifticons = new Texture[7];
		
		// The icon for the next claim (index HadGetGiftTimes) loads its "1" variant and every
		// other icon its "0" variant; each icon sits 173 base units to the right of the previous
		// one.
		for (int i_lp = 0; i_lp < tex_gifticons.Length; i_lp++) 
		{
			string resPath = "Textures/gift_"+i_lp;
			if(i_lp == HadGetGiftTimes)
				resPath = resPath +"1";
			else 
				resPath = resPath + "0";
			tex_gifticons[i_lp] =(Texture)Resources.Load(resPath);
			rect_hadGetIcon[i_lp] = GetRealRect(40 + i_lp * 173, 270, 157, 163);
		}
		#endregion
		
		// These locals hide the static currentWorld and currentLevel, so the statics stay
		// unchanged and the values only go to AndroidManager.
		int currentWorld = getNewWorldId();
		int currentLevel = getNewLevel(currentWorld);
		AndroidManager.GetInstance().setCurrentWorld(currentWorld);
		AndroidManager.GetInstance().setCurrentLevel(currentLevel);
		AndroidManager.GetInstance().setCurrentPath(0);
		
		Debug.Log("isShowEnterSHLiBao:"+isShowEnterSHLiBao);
	}
	
	/// <summary>
	/// Returns the highest world index reachable by stars or by purchase. World i counts when the
	/// previous world's WorldHadStarsNumber entry is 3 or the "GoldPayERA"+i+"Open" key is 1, and
	/// world 0 is the default. If only world 2 was bought, the result is 2 even when world 1 is not
	/// open.
	/// </summary>
	public int getNewWorldId()
	{
		int currentWorld = 0;
		for (int i = 1; i < LevelSelection.LevelCount.Length; i++)
		{
			if(WorldHadStarsNumber[i-1] == 3|| PlayerPrefs.GetInt("GoldPayERA"+i+"Open") == 1)
			{
				currentWorld = i;
			}
		}
		return currentWorld;
	}
	/// <summary>
	/// Returns the level to continue in a world: the highest level saved as completed (value 1 or
	/// more) plus one, kept within the world's level count, or 1 when none is completed. With
	/// levels 1 to 3 completed in a 24-level world it returns 4; with level 24 completed it returns
	/// 24. Levels saved as -1 by OpenAllPoints do not count.
	/// </summary>
	public int getNewLevel(int worldId)
	{
		int currentLevel = 0;
		for (int i = 0; i < LevelSelection.LevelCount[worldId]; i++)
		{
			int complete = PlayerPrefs.GetInt("LevelComplete_"+worldId+"_"+(i+1),0);
			if(complete >= 1)
			{
				currentLevel = i+1;
			}
		}
		if(currentLevel == 0)
		{
			currentLevel = 1;
		}else if(currentLevel < LevelSelection.LevelCount[worldId])
		{
			currentLevel++;
		}
		return currentLevel;
	}

	/// <summary>
	/// Called after HadGetGiftTimes has been incremented: the icon just claimed goes back to its
	/// "0" variant and the new current day gets its "1" variant. HadGetGiftTimes must therefore be
	/// between 1 and 6.
	/// </summary>
	public void updateGiftIcon()
	{
		
		string texName = "Textures/gift_"+(HadGetGiftTimes-1)+"0" ;
		tex_gifticons[HadGetGiftTimes-1] = (Texture)Resources.Load(texName);
		
		string texName1 = "Textures/gift_"+HadGetGiftTimes+"1" ;
		tex_gifticons[HadGetGiftTimes] = (Texture)Resources.Load(texName1);
	}

	/// <summary>
	/// Marks today as claimed, pays the coins for the current day index and advances the count; the
	/// third claim, with HadGetGiftTimes at 2, pays 14000. The index must be below 7, which
	/// showDayGift checks before calling.
	/// </summary>
	public void getTodayGift()
	{
		string thisday = "time_"+System.DateTime.Now.Month+"_"+System.DateTime.Now.Day;
		PlayerPrefs.SetInt(thisday,1);
		
		
		int[] earnStars = new int[]{10000,12000,14000,16000,18000,20000,25000};
		int addStars = earnStars[HadGetGiftTimes];
		InAppPayments.AddCoins(addStars);
		HadGetGiftTimes++;
		PlayerPrefs.SetInt("GetGiftTimes",HadGetGiftTimes);
		PlayerPrefs.Save();
		
		Umeng.GA.Bonus(addStars,Umeng.GA.BonusSource.Source2);
		#region 设置下次的图标
		if(HadGetGiftTimes < 7)
			updateGiftIcon();
		#endregion
	}
	/*
	 * 体力值不足时弹出的界面
	 */
	public void showTLLiBao(){
		// Draws the stamina pack overlay on each GUI pass while isShowTLLiBao is set. Cancel
		// closes it and resets the type; buy requests product 301 and closes it.
		if(!isShowTLLiBao) return;
		
		if(TLLiBaoType == 1)
		{
			buttonstyle.normal.background = (Texture2D)tex_tllibaobg_30RMB;
		}else{
			buttonstyle.normal.background = (Texture2D)tex_tllibaobg_18RMB;
		}	
		GUI.Box(rect_shlibaobg,"",buttonstyle);
		
		buttonstyle.normal.background = (Texture2D)tex_2_eras;
		if(GUI.Button(rect_quxiao,"",buttonstyle))
		{
			UnityEngine.Debug.Log("ti li li bao no!!!!!! TLLiBaoType:"+TLLiBaoType);

			TLLiBaoType = 1;
			isShowTLLiBao = false;
		}		
		buttonstyle.normal.background = (Texture2D)tex_addcoins;
		if(GUI.Button(rect_buchong,"",buttonstyle))
		{
			Debug.Log("ti li li bao buy!!!!!!");
			InAppPayments.BuyTiLiInfiniteLiBao(301);
			isShowTLLiBao = false;
		}		
	}
	
	/// <summary>
	/// Opens the pack overlay in its entry mode; OnGUI draws it from the next GUI pass.
	/// </summary>
	public void showEnterSHLiBao()
	{
		Debug.Log("showEnterSHLiBao");
		isShowSHLiBao = true;
		ShowSHLiBaoCode = 2;
	}
	public void showExitFrontSHLiBao()
	{
		isShowSHLiBao = true;
		ShowSHLiBaoCode = 3;
	}

	private bool isBannerShow_2 = false;

	/// <summary>
	/// isBannerShow_2 is set on entry and cleared after ShowBanner(1), so the banner request
	/// repeats on every call while the overlay is shown. The text argument is not read.
	/// </summary>
	public void showSHLiBao(string text){
		isBannerShow_2 = true;
		if(!isShowSHLiBao) return;

		if(isBannerShow_2){
			AndroidManager.GetInstance().ShowBanner(1);
			UnityEngine.Debug.Log(" isBannerShow_2==========!");
			isBannerShow_2 = false;
		}

		buttonstyle.normal.background = (Texture2D)tex_shlibaobg_28RMB;
		GUI.Box(rect_shlibaobg,"",buttonstyle);
		
		buttonstyle.normal.background = (Texture2D)tex_2_eras;
		if(GUI.Button(rect_quxiao,"",buttonstyle))
		{
			isShowSHLiBao = false;
			AndroidManager.GetInstance().CloseBanner();
			AndroidManager.GetInstance().ShowAD(2);
			
			// Runs the follow-up that matches how the overlay was opened, then clears the code.
			switch(ShowSHLiBaoCode)
			{
			case 1:
				InAppPayments.is_enabled = true;
				break;
			case 2:
				if(isShowEnterSHLiBao) isShowEnterSHLiBao = false;
				break;
			case 3:
				InAppPayments.ExitGame();
				break;
			default:
				break;
			}
			
			ShowSHLiBaoCode = 0;
		}
		buttonstyle.normal.background = (Texture2D)tex_addcoins;
		if(GUI.Button(rect_buchong,"",buttonstyle))
		{
			Debug.Log("shen hao li bao buy!!!!!!");
			
			// The entry mode buys product 101; every other mode buys product 102.
			if(ShowSHLiBaoCode == 2)
				InAppPayments.BuySHLiBaoFunc(101,true);
			else
				InAppPayments.BuySHLiBaoFunc(102,true);
			
			isShowSHLiBao = false;
			if(isShowEnterSHLiBao) isShowEnterSHLiBao = false;
		}
	}
	
	/// <summary>
	/// Draws the seven day icons, with a claimed mark over the first HadGetGiftTimes of them, plus
	/// the claim button. The time argument is not read.
	/// </summary>
	public void showDayGift(float time)
	{

		GUI.DrawTexture(rect_logingift_bg, tex_logingift_bg);
		
		//得到的天数
		for (int i_lp = 0; i_lp < rect_hadGetIcon.Length; i_lp++) 
		{
			GUI.DrawTexture(rect_hadGetIcon[i_lp], tex_gifticons[i_lp]);
			if(i_lp < HadGetGiftTimes)
			{
				GUI.DrawTexture(rect_hadGetIcon[i_lp], tex_hadGetIcon);
			}
		}
		
		//get gift Btn
		buttonstyle.normal.background = (Texture2D)tex_getgift_btn;
		// After seven claims the button only logs; otherwise it claims the gift and hides the gift
		// screen.
		if (GUI.Button(rect_getgift_btn, "", buttonstyle)) 
		{
			if(HadGetGiftTimes > 6)	//领完7天的奖励后就不显示了
			{
				Debug.Log("get gift....end");
			}else{
				int oldPoint = LevelSelection.coins_manager.GetPoints();
				getTodayGift();
				int getPoint = LevelSelection.coins_manager.GetPoints();
				IsShowDayGift = false;
			}

		}
	}
	
	public static int GetMainMenuState()
	{
		return state;
	}

	/// <summary>
	/// On each frame, updates the fps counter, starts a rank request when AndroidManager hands over
	/// a player name and handles the Android back key. On the world selection screen it also turns
	/// horizontal drags into snapped scrolling.
	/// </summary>
	void Update()
	{
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow >= lastInterval + updateInterval)
		{
			fps = frames;
			frames = 0;
			lastInterval = timeNow;
		}

		// The name acts as a one-shot handoff: clearing it after starting getRankInfo keeps the
		// request from repeating on the next frame.
		if (AndroidManager.GetInstance().TempMyPlayerName != string.Empty)
		{
			MyPlayerName = AndroidManager.GetInstance().TempMyPlayerName;
			StartCoroutine(getRankInfo());
			AndroidManager.GetInstance().TempMyPlayerName = string.Empty;
		}

		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			// Back first dismisses any alert, then closes the shop if it is open, or else steps
			// back one screen. The main menu exits the game, world selection and the level grid go
			// to the main menu, and coin purchase goes to the level grid.
			closeAlerta();
			if (InAppPayments.is_enabled)
			{
				Debug.Log("1");
				AndroidManager.GetInstance().CloseBanner();
				InAppPayments.is_enabled = false;
			}
			else if (state == 2)
			{
				// The one-second guard keeps the press that just changed the screen from also
				// triggering the next step.
				if (Time.realtimeSinceStartup - time_start > 1 && !alerta_visible)
					InAppPayments.ExitGame();
			}
			else if (state == 3)
			{
				if (Time.realtimeSinceStartup - time_start > 1)
				{
					state = 2;
					last_state = 3;
					time_start = Time.realtimeSinceStartup;
					AndroidManager.GetInstance().CloseBanner();
				}
			}
			else if (state == 4)
			{
				if (Time.realtimeSinceStartup - time_start > 1)
				{
					state = 2;
					last_state = 3;
					time_start = Time.realtimeSinceStartup;
					AndroidManager.GetInstance().CloseBanner();
				}
			}
			else if (state == 7 && Time.realtimeSinceStartup - time_start > 1)
			{
				state = 4;
				last_state = 7;
				time_start = Time.realtimeSinceStartup;
			}
		}
		else if (state == 3)
		{
			// A press starts a drag and, while the button is held, scrollCurrent follows the
			// pointer. On release, the drag is added to scrollOffset and the position is snapped
			// to a world.
			if (Input.GetMouseButtonDown(0))
			{
				scrolling = true;
				scrollStart = Input.mousePosition.x;
			}
			if (scrolling)
			{
				if (Input.GetMouseButton(0))
				{
					scrollCurrent = Input.mousePosition.x - scrollStart;
				}
				else
				{
					scrolling = false;
					scrollOffset += scrollCurrent;
					scrollCurrent = 0;
					// Snapping: a move of more than a tenth of a card moves exactly one world, and
					// anything less stays put. With a pitch of 692 pixels and lastCw at 0, a drag
					// of -100 gives cw -0.14 and snaps to -1, while a drag of -50 gives -0.07 and
					// stays at 0.
					float cw = scrollOffset/(bw_w+bm);
					if (cw - lastCw < -0.1f)
						cw = lastCw - 1;
					else if (cw - lastCw < 0)
						cw = lastCw;
					if (cw - lastCw > 0.1f)
						cw = lastCw + 1;
					else if (cw - lastCw > 0)
						cw = lastCw;
					// Clamps to the first world (0) and to the last world (minus the world count
					// plus one).
					if (cw > 0)
						cw = 0;
					if (cw < -(LevelSelection.LevelCount.Length-1))
						cw = -(LevelSelection.LevelCount.Length-1);
					lastCw = cw;
					scrollDest = cw*(bw_w+bm);
				}
			}
		}
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Both methods draw the top bars with buttonstyle; the left one also draws the stamina display
	/// through showIntents.
	/// </summary>
	public  void showTopRightBk()
	{
		buttonstyle.normal.background = (Texture2D)tex_rightTopBg;
		GUI.Box (rect_rightTopBg,"",buttonstyle);
	}
	public  void showTopLeftBk()
	{
		buttonstyle.normal.background = (Texture2D)tex_leftTopBg;
		GUI.Box (rect_leftTopBg,"",buttonstyle);
		showIntents();	//显示左上角的体力值
	}
	
	//与服务器时间相关的体力值添加
	public void intentsTimer()
	{
		// Runs from showIntents on each GUI pass and shows the countdown in minutes and seconds.
		// Once AndroidManager.SurplusTime reaches 0 it adds one point, restarts the countdown only
		// while stamina is still below the cap, and asks the server for a new reference time.
		if( intents_left < DefaultIntentsLeft && AndroidManager.SurplusTime>=0)
		{
			// A SurplusTime of 125 gives 2 minutes and 5 seconds, shown as 2:05 by the padding
			// below.
			int minutes = (int) Mathf.Floor((AndroidManager.SurplusTime)/60);
			int seconds = (int) Mathf.Floor(AndroidManager.SurplusTime - minutes*60);
			
			string InfoTips = "";
			
			if(seconds >= 10)
			{
				InfoTips = ""+minutes+":"+seconds;
			}else{
				InfoTips = ""+minutes+":"+"0"+seconds;
			}
			
			default_anchor = TextAnchor.MiddleLeft;
			showLabel(Screen.width*0.2f,Screen.width*0.02f,Screen.width*0.2f,Screen.width*0.04f,50,LocaleManager.getLiteral("INTENTS_ADD_WORDS","nivel",""+InfoTips));
			if(AndroidManager.SurplusTime <= 0)
			{
				//添加时间
				intents_left = intents_left+1;
				if(intents_left < DefaultIntentsLeft)
				{
					AndroidManager.SurplusTime = RecoveryOneIntentLeftTime;
				}

				WWW response = new WWW(GlobalData.ServerDateURL);	//每次加上得到体力值以后去修改最后的时间，用时间加减
				StartCoroutine(WaitForAddLeftServerTime(response));

				PlayerPrefs.SetInt("intents_left",intents_left);
				PlayerPrefs.Save();
			}
		}
	}

	//在添加时间后立刻去服务器得到时间并且保存到设置中（设置中的1 2 代表）
	public IEnumerator WaitForAddLeftServerTime(WWW response)
	{
		// Records the time of the point just added: the server time when the request succeeds,
		// otherwise the previous reference plus one period. It saves this as the new
		// "intentsLeftLastTime".
		yield return response;

		if(response.error != null)
		{
			//添加时间
			intents_left_last_time = System.DateTime.Parse(intents_left_last_time).AddSeconds(RecoveryOneIntentLeftTime).ToString();
		}else{
			intents_left_last_time = response.text;
		}
		
		//添加到设置文件中
		PlayerPrefs.SetString("intentsLeftLastTime",intents_left_last_time);
		PlayerPrefs.Save();
	}
	
	/*
	 * 显示左上角的体力值
	 */
	public void showIntents()
	{
		// The timer runs before drawing, so a point added during this pass already shows in the
		// count below.
		intentsTimer();
		float tipCir = Screen.width*0.02f;
		if(AndroidManager.SurplusTime > 0)
		{
			intents_rect = GetRealRect(90,12,51,51);
			tipCir = Screen.width*0.02f;
		}else{
			intents_rect = GetRealRect(90,12,51,51);
		}
		GUI.DrawTexture( intents_rect, tex_intent_yes, ScaleMode.StretchToFill);
		default_anchor = TextAnchor.MiddleLeft;
		
		string removeIntentsTips = null;	//提示剩余体力值或是无限
		if(intents_left_infinite == 1)		//体力值无限
		{
			removeIntentsTips = LocaleManager.getLiteral("INTENTS_LEFT_INFINITE");
		}else{
			removeIntentsTips = LocaleManager.getLiteral("INTENTS_WORD","nivel",""+intents_left);
		}
		
		showLabel(tipCir,Screen.width*0.02f,Screen.width*0.2f,Screen.width*0.04f,50,removeIntentsTips);
		#region //左上角体力值旁边的小刷新按钮
		buttonstyle.normal.background = (Texture2D)tex_buyintentsleftbtn;
		// With the payment UI enabled, the pack overlay opens only when a network is available;
		// without the payment UI, product 301 is bought directly.
		if(GUI.Button(rect_button_buyintentsleft,"",buttonstyle))
		{
			//是否是电信的payui，是就判断有没有网络
			if(AndroidManager.GameUIState_showUI == true)
			{
				if(AndroidManager.GetInstance().JudgIsNetWork())
				{
					TLLiBaoType = 1;
					isShowTLLiBao = true;
				}
			}else{
				//直接购买
				InAppPayments.BuyTiLiInfiniteLiBao(301);
			}
		}
		#endregion
	}
	/// <summary>
	/// Raises the stamina alert; showAlertaWindow matches mERA_buttons_buyIntents and offers the
	/// buy_coins_8 purchase. mERA_State is not read in that branch.
	/// </summary>
	public void showBuyIntentWithButton()
	{
		createAlerta(LocaleManager.getLiteral("BUY_INTENTS_HINTWORDS"));
		alerta_buttons = true;
		mERA_buttons_buyIntents = true;
		mERA_State = 1;
	}
	
	/// <summary>
	/// Draws the coin bar only when LevelSelection.usesCoins is set. The shop button sets
	/// InAppPayments.is_enabled, after which OnGUI draws nothing but this bar until the flag is
	/// cleared.
	/// </summary>
	public void showCoins()
	{
		if (!LevelSelection.usesCoins)
			return;
		
		showTopRightBk();
		GUI.DrawTexture(GetRealRect(880,12,64,64),tex_gold,ScaleMode.StretchToFill);
		
		//求星星总数的..
		int totalNum = LevelSelection.coins_manager.GetPoints();
		
		default_anchor = TextAnchor.UpperLeft;
		showLabel(Screen.width*0.75f,Screen.height*0.04f,Screen.width*0.2f,Screen.height*0.2f,50,formatNumber(""+totalNum));

		butstyle.normal.background = (Texture2D)tex_shopButton;
		if(GUI.Button (rect_shopButton,"",butstyle)){
			Debug.Log("shop clicked");
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			InAppPayments.is_enabled = true;
		}
	}
	
	/// <summary>
	/// Each GUI pass first gives overlays priority in a fixed order (shop, successful payment, rank
	/// list, pack overlays) and returns after the first one that applies. Otherwise it draws the
	/// screen chosen by state, using dif, the seconds since time_start, for transitions, and ends
	/// with the alert and the preview image.
	/// </summary>
	void OnGUI () {
		
		
		float dif = Time.realtimeSinceStartup - time_start;
		float new_alpha = 1;
		Vector3 vec;
		
		if(InAppPayments.is_enabled)
		{
			showCoins(); //在页面标题处绘制同意和商店标志的图片
			return;
		}else{
			if(InAppPayments.PayResultSuccess)
			{
				return;
			}else{
				if(isShowPlayerRank==true)	//判断是否执行排行榜相关的界面
				{
					showRank();
					return;
				}
			
				if(isShowSHLiBao == true)
				{
					showSHLiBao("");
					return;
				}else if(isShowTLLiBao == true)  //体力不足的界面出来时
				{
					showTLLiBao();
					return;
				}
			}
		}
		
		// Disabling the GUI makes the screen behind the alert draw without reacting to clicks; it
		// is turned back on before showAlerta.
		if (alerta_visible)
			GUI.enabled = false;
		
		// audio.Play with an argument is the older overload, whose value is a delay in samples.
		if (state == 0)
		{
			drawInfoLayer();		
			if(!audio.isPlaying)
				audio.Play(65000);
		}
		else if (state==1)		//首页 
		{
			// With a gift pending, only the gift screen is drawn. Otherwise the main menu is drawn
			// once and the state moves to 2 with last_state 1, so no slide-in follows.
			if(IsShowDayGift)	//展示每日礼包的时候隐藏游戏banner 图
			{
				if(isBannerShow){
					AndroidManager.GetInstance().ShowBanner(1);
					Debug.Log("showBanner?????????");
					isBannerShow = false;
				}
				showDayGift(dif);
				return;
			}else{
				drawMainMenu();

				showCoins();
				if(PlayerPrefs.GetInt("firstStart")!=1)
				{
					PlayerPrefs.SetInt("firstStart",1);
				}
				last_state = 1;
				state = 2;
			}

		} 
		else if (state == 2) 
		{
			// Coming back from world selection, the world cards slide right while fading out
			// during the first half second. The main menu's alpha is (dif-0.5)*2, which is below
			// zero until dif reaches 0.5 and reaches 1 at dif 1. At dif 0.25 the cards are half
			// faded and half a screen to the right.
			new_alpha = 1;
			if (last_state == 3)
			{
				
				if (dif < 0.5f)
				{
					new_alpha = 1-dif*2;
					vec = new Vector3(Mathf.SmoothStep(0,Screen.width,dif*2), 0, 0);
					GUI.matrix = Matrix4x4.TRS(vec, Quaternion.identity, Vector3.one);
					drawWorldSelection(new_alpha);
				}
				
				if (dif < 1)
					new_alpha = (dif-0.5f)*2;
				else
					new_alpha = 1;
			} 
			
			
			
			GUI.color = new Color(1, 1, 1, new_alpha);
			GUI.matrix = Matrix4x4.identity;
			drawMainMenu();

		} 
		else if (state == 3) 
		{
			// The previous screen slides out for half a second, to the left for the main menu and
			// to the right for the level grid, and then the world cards fade in. With last_state 3
			// the cards are drawn at full alpha at once.
			new_alpha = 1;
			if (dif < 0.5f)
			{
				new_alpha = 1-dif*2;
				
				if (last_state == 2)
				{
					vec = new Vector3(Mathf.SmoothStep(0,-Screen.width,dif*2), 0, 0);
					GUI.matrix = Matrix4x4.TRS(vec, Quaternion.identity, Vector3.one);
					drawMainMenu();
				} 
				else if (last_state == 4)
				{
					vec = new Vector3(Mathf.SmoothStep(0,Screen.width,dif*2), 0, 0);
					GUI.matrix = Matrix4x4.TRS(vec, Quaternion.identity, Vector3.one);
					StartCoroutine(drawLevelSelection());
				}

			}
			
			if (dif < 1 && last_state != 3)
				new_alpha = (dif-0.5f)*2;
			else
				new_alpha = 1;
			
			GUI.color = new Color(1, 1, 1, new_alpha);
			GUI.matrix = Matrix4x4.identity;
			drawWorldSelection(new_alpha);
			
		}
		else if (state == 4) 
		{
			// Coming from world selection, the cards slide left for half a second and the grid
			// fades in until dif 1; from any other screen the grid fades in over half a second.
			// The coin bar and stamina display appear only after the fade, at dif 1 or 1.5.
			if (last_state == 3)
			{
				if (dif < 0.5f)
				{
					new_alpha = 1-dif*2;
					vec = new Vector3(Mathf.SmoothStep(0,-Screen.width,dif*2), 0, 0);
					GUI.matrix = Matrix4x4.TRS(vec, Quaternion.identity, Vector3.one);
					
					GUI.color = new Color(1, 1, 1, new_alpha);
					drawWorldSelection(new_alpha);
				}
				
				if (dif < 1)
				{
					new_alpha = (dif-0.5f)*2;
				}
				else
				{
					new_alpha = 1;
					showCoins();
					showTopLeftBk();
				}
			} else { // 这个ui是从里面一关的界面过来要求显示的
				if (dif < 1.5f) {
					new_alpha = (dif)*2;
					
				} else {
					new_alpha = 1;
					showCoins();
					showTopLeftBk();
				}

			}
			
			GUI.color = new Color(1, 1, 1, new_alpha);
			GUI.matrix = Matrix4x4.identity;
			// Code in the coroutine up to its first yield runs inside this call, so its GUI calls
			// draw in this pass. OnGUI runs several times per frame and starts a new instance each
			// time.
			StartCoroutine(drawLevelSelection());
			
		}
		else if (state == 5)	//预览界面，当游戏为lite版本时
		{
			// Tapping the preview returns to the main menu, or opens the store when
			// GlobalData.isLite is set.
			buttonstyle.normal.background = (Texture2D)tex_preview;
			if (GUI.Button(rect_preview, "",buttonstyle))
			{
				state = 2;
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if (GlobalData.isLite == true)
					LevelSelection.goToAppStore();
				else {
					state = 2;
					last_state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			GUI.color = new Color(1, 1, 1, new_alpha);

			buttonstyle.normal.background = (Texture2D)tex_backbutton;	//按钮处理返回功能
			if (GUI.Button(rect_button_back, "",buttonstyle)) //退后
			{
				Debug.Log("=============1======================");
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 2;
				last_state = 2;
				time_start = Time.realtimeSinceStartup;
			}
		}
		else if (state == 6)	//预览界面，当游戏为完整游戏时
		{
			buttonstyle.normal.background = (Texture2D)tex_preview;
			if (GUI.Button(rect_preview, "",buttonstyle))
			{
				state = 2;
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if (GlobalData.isLite == true)
					LevelSelection.goToAppStore();
				else {
					state = 2;
					last_state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			// The full-version preview adds the VERSION_NOT_GENUINE text over the image.
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24,LocaleManager.getLiteral("VERSION_NOT_GENUINE"));
			GUI.color = new Color(1, 1, 1, new_alpha);

			buttonstyle.normal.background = (Texture2D)tex_backbutton;	//按钮处理返回功能
			if (GUI.Button(rect_button_back, "",buttonstyle)) //退后
			{
				Debug.Log("=============0======================");
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 2;
				last_state = 2;
				time_start = Time.realtimeSinceStartup;
			}
		}else if (state == 7)
			drawCoinsPurchase();
		else if (state == 8)
			drawProposeUnlock();
		else if (state == 9)
			drawCredits();
		else if (state==10)
			startCredits();
		else if (state==11)
			showHelp();
		else if (state==12)
			showAbout();
		
		// The level grid is excluded because it draws the coin bar itself once its fade is done.
		if (state >= 2 && state != 4)
			showCoins();
		
		// Re-enabling the GUI before drawing the alert keeps the alert's own buttons clickable.
		GUI.enabled = true;
		showAlerta();
		
		if (show_preview_full)
		{
			buttonstyle.normal.background = (Texture2D)tex_preview;
			if (GUI.Button(rect_preview, "",buttonstyle))
				show_preview_full = false;
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.2f,24,LocaleManager.getLiteral("PREVIEW_FULL"));
		}
	}
	
	//绘制界面信息层
	public  void drawInfoLayer()
	{
		//玩家认证内容
		GUI.DrawTexture(rect_gameInfo,tex_gameInfo);
		//登陆玩家
		buttonstyle.normal.background = (Texture2D)tex_loginGame;
		// Pressing the button calls AndroidManager's login and moves to the home state through
		// LoginGameForJava.
		if(GUI.Button (rect_loginGame,"",buttonstyle))
		{
			AndroidManager.GetInstance().LoginByHuaWei();
			LoginGameForJava("byGame");
		}
	} 

	/// <summary>
	/// Moves to state 1, where OnGUI shows the daily gift or the main menu; the argument is only
	/// logged.
	/// </summary>
	public void LoginGameForJava (string str)
	{
		state = 1;					//跳转首页
		last_state = 0;
		Debug.Log("frist??????????" + str);
	}
	
	float credits_time;
	
	/// <summary>
	/// titles and credits are parallel arrays of twelve entries each, and drawCredits shows
	/// titles[current] above credits[current]. startAnimComplete wraps the index at credits.Length,
	/// so titles must be at least as long as credits.
	/// </summary>
	string[] titles = new string[]{"",
		"GAME_DESIGN",
		"PROGRAMMING",
		"2D_ART",
		"3D_art",
		"SOUND_EFFECTS",
		"MUSIC",
		"QA_TESTERS",
		"MARKETING",
		"COMMUNITY_SUPPORT",
		"",
		""};
	string[] credits = new string[]{"RENMETRA_PRODUCTION",
		"Tom Berger & Leo Marsh",
		"Leo Marsh, Kit Ortel, Ben Holt & Eli Varn",
		"Nico Strand",
		"Ivo Dack",
		"Rui Tamsen",
		"Rui Tamsen",
		"Oli Brack, Hal Wenner & Ada Kerns",
		"Max Lind",
		"Ada Kerns & Eva Slade",
		"POWERED_UNITY",
		"2012 U-Play online"};
	
	/// <summary>
	/// anim_pos and anim_alpha receive the iTween values; current is the entry being shown and next
	/// the one to show when the next tween starts updating.
	/// </summary>
	float anim_pos = 0;
	float anim_alpha = 0;
	int current = 0;
	int next = 0;
	
	//绘制制作团队
	public  void drawCredits()
	{
		// Draws the logo and back button, then the current credit with the fading alpha: the title
		// in orange above the middle of the screen and the names below it.
		float dif = Time.time - credits_time;
		
		GUI.Button(rect_logo,"",logostyle);
		GUI.color = new Color(1, 1, 1, 1);
		buttonstyle.normal.background = (Texture2D)tex_backbutton;	//按钮处理返回功能
		if (GUI.Button(rect_button_back, "",buttonstyle)) //退后
		{
			Debug.Log("=============2=====================");
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 2;
			last_state = 9;
			time_start = Time.realtimeSinceStartup;
		}
		
		float old_alpha = anim_alpha;
		var col = GUI.color;
		col.a = old_alpha;
		GUI.color = col;
		default_color = new Color(1f, 0.48f, 0.03f);
		default_anchor = TextAnchor.LowerCenter;
		showLabel( 0, 0, Screen.width, Screen.height/2,42, LocaleManager.getLiteral(titles[current]) );
		default_color = Color.white;
		default_anchor = TextAnchor.UpperCenter;
		showLabel( 0, Screen.height/2, Screen.width, Screen.height/2,42, LocaleManager.getLiteral(credits[current]) );
	}
	
	/// <summary>
	/// iTween onupdate callback; copying next into current makes the text switch as soon as the
	/// next tween starts.
	/// </summary>
	public void startAnimUpdate( float size ) {
		current = next;
		anim_pos = size;
	}
	/// <summary>
	/// iTween onstart callback that hides the text before it fades in again.
	/// </summary>
	public void start2AnimAlpha() {
		anim_alpha = 0;
	}
	
	public void startAnimAlpha( float size ) {
		anim_alpha = size;
	}
	
	/// <summary>
	/// iTween oncomplete callback: it advances next, wrapping to 0 after the last entry, and queues
	/// the next movement and fade after three seconds. Because the movement tween names this method
	/// as its oncomplete, the credits keep cycling.
	/// </summary>
	public void startAnimComplete() {
		next = current+1;
		if (next>=credits.Length)
			next = 0;
		// iTween calls these callbacks by name on gameObject, so the strings must match the method
		// names.
		iTween.ValueTo(gameObject, iTween.Hash("from",1.0f, "to",0f, "onupdate","startAnimUpdate", "oncomplete","startAnimComplete", "onstart","start2AnimAlpha", "time",2, "delay",3, "easetype","easeOutElastic"));
		iTween.ValueTo(gameObject, iTween.Hash("from",0f, "to",1.0f, "onupdate","startAnimAlpha", "onstart","start2AnimAlpha", "time",1, "delay",3, "easetype","easeOutQuad"));
	}
	
	/// <summary>
	/// Entered through state 10; switching to state 9 at once keeps it from starting the tweens
	/// again on every GUI pass.
	/// </summary>
	public void startCredits() {
		state = 9;
		last_state = 1;
		credits_time = Time.time;
		current = 0;
		next = 0;
		anim_pos = 1;
		iTween.ValueTo(gameObject, iTween.Hash("from",1.0f, "to",0f, "onupdate","startAnimUpdate", "onstart","start2AnimAlpha", "oncomplete","startAnimComplete", "time",2, "delay",0, "easetype","easeOutElastic"));
		anim_alpha = 0;
		iTween.ValueTo(gameObject, iTween.Hash("from",0f, "to",1.0f, "onstart","start2AnimAlpha", "onupdate","startAnimAlpha", "time",1, "delay",0.5f, "easetype","easeOutQuad"));
	}
	
	//只是提示已经成功
	public static void showPaySuccessUI(){
	}

	//发送用户得分给服务器换取用户排名，以及排行榜信息
	public static IEnumerator  getRankInfo()
	{
		// Shows the waiting view and posts the device hash, player name and total stars to
		// GlobalData.RankURL. When the parsed result code is "0" it opens the rank overlay and
		// saves the name; a failure is reported by a toast, and the waiting view is hidden on both
		// paths.
		InAppPayments.ShowWaitView();

		string url = GlobalData.RankURL;
		WWWForm form = new WWWForm();
		form.AddField("imie",SystemInfo.deviceUniqueIdentifier.GetHashCode());
		form.AddField("name",MyPlayerName);
		form.AddField("score",AndroidManager.GetInstance().countTotalEarnedStars());
		WWW response = new WWW(url,form);
		yield return response;

		if(response.error != null)
		{
			AndroidManager.GetInstance().ShowToast(LocaleManager.getLiteral("GETRANKDATA_FAIL"));
		}else{
			AndroidManager.GetInstance().ParseJson(response.text);
			if(AndroidManager.GetInstance().getRankRequestRet() == "0")
			{
				isShowPlayerRank = true;
				PlayerPrefs.SetString("MYNAME",MyPlayerName);
				PlayerPrefs.Save();
			}else{
				AndroidManager.GetInstance().ShowToast(AndroidManager.GetInstance().getRankRequestDesc());
			}
		}
		InAppPayments.UnShowWaitView();
	}
	
	/*+++++++++here to show ranklist++++++++++*/
	public void showRank()
	{
		
		// Draws two lists from the JSON that AndroidManager parsed: "toplist" names and scores on
		// the left, and "rangelist" with an extra id column on the right. Rows whose first field
		// is "1" are drawn in yellow, and rows are 10.2 percent of the screen height apart.
		GUI.DrawTexture(rect_pRank_bg,tex_pRank_bg);
		
		//returnBtn
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if(GUI.Button(GetRealRect(10,640,173,95),"",buttonstyle))
		{
			isShowPlayerRank = false;
		}

		if(AndroidManager.GetInstance().getRankInfoResultCode() == "0")
		{
			string imie = string.Empty;
			string name = string.Empty;
			string score= string.Empty;
			
			string color = "0";
			
			string personalListType = "toplist";
			int personalListNums = AndroidManager.GetInstance().getPlayersCount(personalListType);
			for(int i_lp = 0;i_lp < personalListNums; i_lp++)
			{
				color = 			AndroidManager.GetInstance().getPlayerInfo(personalListType,i_lp,0);
				name = 				AndroidManager.GetInstance().getPlayerInfo(personalListType,i_lp,2);
				score = 			AndroidManager.GetInstance().getPlayerInfo(personalListType,i_lp,3);

				// showLabel resets default_color after each label, so it is set again before every
				// call.
				default_color = color=="1"?Color.yellow:Color.white;
				showLabel(Screen.width*0.22f ,Screen.height*(0.35f+i_lp*0.102f),Screen.width*0.13f,Screen.height*0.05f,40,name);
				default_color = color=="1"?Color.yellow:Color.white;
				showLabel(Screen.width*0.32f,Screen.height*(0.35f+0.002f+i_lp*0.102f),Screen.width*0.1f,Screen.height*0.05f,40,score);
			}
			
			
			string rangelistType = "rangelist";
			int rangelistNums = AndroidManager.GetInstance().getPlayersCount(rangelistType);
			for(int i_lp = 0;i_lp < rangelistNums; i_lp++)
			{
				color = 		AndroidManager.GetInstance().getPlayerInfo(rangelistType,i_lp,0);
				imie = 			AndroidManager.GetInstance().getPlayerInfo(rangelistType,i_lp,1);
				name = 				AndroidManager.GetInstance().getPlayerInfo(rangelistType,i_lp,2);
				score = 			AndroidManager.GetInstance().getPlayerInfo(rangelistType,i_lp,3);

				default_color = color=="1"?Color.yellow:Color.white;
				showLabel(Screen.width*0.5f,Screen.height*(0.35f+i_lp*0.102f),Screen.width*0.1f,Screen.height*0.05f,40,imie);
				default_color = color=="1"?Color.yellow:Color.white;
				showLabel(Screen.width*0.62f ,Screen.height*(0.35f+i_lp*0.102f),Screen.width*0.13f,Screen.height*0.05f,40,name);
				default_color = color=="1"?Color.yellow:Color.white;
				showLabel(Screen.width*0.72f,Screen.height*(0.35f+0.002f+i_lp*0.102f),Screen.width*0.1f,Screen.height*0.05f,40,score);
			}
			
		}
		
		
	}
	
	public  void drawMainMenu()
	{
		//mute btn
		buttonstyle.normal.background = (Texture2D)((audio_active==0)?tex_mute:tex_unmute);
		// Clicks change the sound only in state 2, so the button drawn during a transition does
		// nothing.
		if (GUI.Button(rect_button_mute, "",buttonstyle) && state==2)	//按钮-x外部的说明文字
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			
			if (audio_active == 0) 
				audio_active = 1;
			else 
				audio_active = 0;
			
			PlayerPrefs.SetInt("GameAudio",audio_active);
			PlayerPrefs.Save();
			
			if (audio_active == 0)
			{
				AudioListener.volume = 0;
				AudioListener.pause = true;
			}
			else
			{
				AudioListener.volume = 1;
				AudioListener.pause = false;
			}
		}
		
		GUI.DrawTexture(GetRealRect(650,585,620,130),tex_info);
		showLabel(0,0,0,0,30," ");
		
		buttonstyle.normal.background = (Texture2D)tex_helpBtn;
		// In state 2 this button opens help (state 11); from any other state it returns to the
		// main menu.
		if (GUI.Button(rect_button_help,"",buttonstyle))	//按钮-x处理帮助状态
		{
				if (state == 2)
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					state = 11;
				}
				else
				{
					last_state = 1;
					state = 2;
					time_start = Time.realtimeSinceStartup;
				}
		}

		showLabel(0,0,0,0,30," ");

		//jg
		if(AndroidManager.isJGVisable)
		{
			buttonstyle.normal.background = (Texture2D)tex_jg;
			if(GUI.Button(rect_jg,"",buttonstyle))
			{
				AndroidManager.GetInstance().More();
				Debug.Log("=============jg================");
			}
		}
		
		if (GUI.Button(rect_button_play, "",playbuttonstyle)
		    || GUI.Button(rect_logo, "", logostyle)
		    )	//按钮-x进入游戏
		{
			AndroidManager.GetInstance().ShowMainBanner();
			Debug.Log("=============playGame================");
			StartGame();
			Debug.Log("=============playGame================"+isStartGame);
			time_start = Time.realtimeSinceStartup;
		}
		
		if(GlobalData.WXShareEnable)
		{
			buttonstyle.normal.background = (Texture2D)tex_wxsharebtn;
			if(GUI.Button(rect_wxsharebtn,"",buttonstyle))
			{
				InAppPayments.GoWXShareFunc();
			}
		}
		
		// Handles a yes/no alert that set waiting_result: yes quits, and no offers the daily gift
		// when today's key is unclaimed.
		if (waiting_result && !alerta_visible)
		{
			if (alerta_result)
				Application.Quit();
			else
			{
				waiting_result = false;
				if (state == 2)
				{
					string todaystring = "time_"+System.DateTime.Now.Month+"_"+System.DateTime.Now.Day;
					int ishadgottoday = PlayerPrefs.GetInt(todaystring,0);
					
					if(ishadgottoday == 0)
					{
						IsShowDayGift = true;
					}
				}
			}
		}
	}
	
	private bool isStartGame = false;

	//主界面的游戏按钮
	public void StartGame()
	{
		// Goes straight to the level grid with last_state 3, so OnGUI slides world selection out
		// before the grid fades in; the caller resets time_start.
		state = 4;
		last_state = 3;
		Debug.Log("==========================="+isStartGame);
	}
	
	/// <summary>
	/// Lays out one card per world in a row, positioned relative to world 1 and shifted by the
	/// scroll values, and greys out worlds without levels. In state 3 it labels each card with its
	/// world name, and it adds a new-levels badge where LevelsNew is positive, except on the last
	/// world.
	/// </summary>
	public void drawWorldSelection(float alpha)
	{
		int i;
		
		
		Rect r;
		Vector3 vec;
		// bw and bh are overwritten here, which changes the values drawLevelSelection reads on its
		// next call.
		bw = 0.9f * bw_w;
		
		bh = 0.9f*bw*tex_worlds[0].height/tex_worlds[0].width;
		
		for (i=0; i<LevelSelection.LevelCount.Length; i++)
		{
			if (LevelSelection.LevelCount[i] == 0)
				GUI.color = new Color(0.7f, 0.7f, 0.7f, alpha*0.6f);
			else
				GUI.color = new Color(1f, 1f, 1f, alpha);
			
			// Card i sits (bw+bm)*(i-1) from the screen centre, so with no scroll world 1 is
			// centred and world 0 is one card to the left.
			vec = new Vector3((bw+bm)*(i-1),0,0);
			r = new Rect(Screen.width/2+vec.x+scrollOffset+scrollCurrent-bw/2, Screen.height*0.55f-bw/2,bw,bh);
			
			int cval = i;
			int lockit =0;
			int cunlocker = 1;
			// A world's lock depends on the last level of the nearest earlier world that has
			// levels. The loop that walks back through empty worlds has no lower bound, so world 0
			// must have levels.
			if (i > 0)
			{
				int j = i-1;
				for (; LevelSelection.LevelCount[j] == 0; j--) {
					// nothing
				}
				cval = j;
				cunlocker = PlayerPrefs.GetInt("LevelComplete_"+cval+"_"+(LevelSelection.LevelCount[cval]));
				
				lockit = 0;
				if (i==10 && !isWorldUnlocked(i))
				{
					cunlocker = PlayerPrefs.GetInt("LevelComplete_0_1");
					lockit = 1;
				}
				
				if (cval == 4 && LevelSelection.LevelCount[cval] == 0)
				{
					cunlocker = PlayerPrefs.GetInt("LevelComplete_3_24");
				}
				
				if (cunlocker == 0 || lockit == 1)
				{
					buttonstyle.normal.background = (Texture2D)tex_level_blocked;
					
					int unreleased = LevelSelection.IsReleased(i,1);
					if (!isWorldUnlocked(i) || unreleased != 0)
					{
						buttonstyle.normal.background = (Texture2D)tex_unlock;
					}
					
					if (lockit == 1)
					{
						float wt = tex_candau.width*bh*0.025f*bw;
						Rect cd;
						cd = new Rect(r.left+r.width*0.4f,r.y*1.70f,0.5f*wt,0.5f*bh);
						
					}
				}
			}
			
			if(state == 3)
			{
				default_anchor = TextAnchor.LowerCenter;
				
				showLabel(r.x + r.width*0.05f,r.y,r.width*0.8f, r.height*1.15f,60,LocaleManager.getLiteral("NAME_WORLD_"+(i+1)));
			}
			
			if (LevelSelection.LevelsNew[i]>0 && i<LevelSelection.LevelCount.Length-1) //显示新场景中的new ……
			{
				rect_levels.x = r.x;
				rect_levels.y = r.y;
				rect_levels.width = r.width*0.3f;
				rect_levels.height = rect_levels.width;
				GUI.DrawTexture(rect_levels, tex_new_levels);
			}
			
			if(i>0 && i<LevelSelection.LevelCount.Length-1) {
				r = new Rect(r.x-r.width*0.18f, r.y*0.99f, tex_candau.width*bh*2.0f/tex_candau.height,bh*1.08f);
				
				Rect rectPublicName = new Rect(r.left+r.width*0.4f,r.y*1.7f,0.5f*tex_candau.width*bh/tex_candau.height,0.5f*bh);
				
				//LoadObb0
				if(PlayerPrefs.GetInt("LoadComplete0")!= 1 && i == LevelSelection.DownloadStartIndex)
				{
				}
				
				//LoadObb1
				if(PlayerPrefs.GetInt("LoadComplete1")!= 1 && i == LevelSelection.DownloadStartIndex+1)
				{
				}
				
				//LoadObb2
				if(PlayerPrefs.GetInt("LoadComplete2")!= 1 && i == LevelSelection.DownloadStartIndex+2)
				{
				}
				
				//LoadObb3
				if(PlayerPrefs.GetInt("LoadComplete3")!= 1 && i == LevelSelection.DownloadStartIndex+3)
				{
				}
			}
		}
		// Resets the transform in state 3 only; during transitions OnGUI resets it after the call.
		if (state == 3)
			GUI.matrix = Matrix4x4.identity;
		
		GUI.color = new Color(1f, 1f, 1f, alpha);
	}
	
	public bool isWorldUnlocked(int num){
		return true;
	}
	
	/// <summary>
	/// Marks the level numbered level-1 in currentWorld as completed with value 1, which the level
	/// grid reads as completed without stars.
	/// </summary>
	public void unLockLevel(int level) {
		int tmp = PlayerPrefs.GetInt("LevelComplete_0_0");
		
		PlayerPrefs.SetInt("LevelComplete_"+currentWorld+"_"+(level-1),1);
	}
	
	/// <summary>
	/// Draws the level grid of currentWorld, six levels per row, deciding each button from its
	/// saved "LevelComplete" value: 0 means not played, -1 opened by purchase, and 1 or more
	/// completed with that value minus one stars. Stars from earlier levels add up in sum_stars for
	/// the star requirements, and a level is locked when both its own value and the previous
	/// level's are 0. After a level is chosen, it draws the loading overlay and loads the scene two
	/// seconds later.
	/// </summary>
	public IEnumerator  drawLevelSelection()
	{
		world_unlocked = isWorldUnlocked(currentWorld);
		int i;
		
		levelbuttonstyle.padding.top = (int)(bh*0.3f);
		levelbuttonstyle.padding.right = (int)(bw*0.2f); 
		
		// Level buttons are 15 percent of the screen width wide, with their height taken from the
		// button texture's aspect ratio.
		bw = Screen.width*0.15f;
		bh = bw*tex_level_complete.height/tex_level_complete.width;
		bm = Screen.width*0.005f;
		bm2 = (Screen.width-6*bw-5*bm)/2;
		bm3 = (Screen.height-4*bh-3*bm)*0.8f;
		int complete = 0;
		string snum = null;
		// Starting true means level 1 is never locked by a predecessor.
		bool last_level_completed = true;
		
		int sum_stars = 0;
		for (i=0;i<LevelSelection.LevelCount[currentWorld];i++)
		{
			if(is_changingScene) break;
			// Six buttons per row on a 160 by 108 pitch: level index 7 falls in column 1, row 1,
			// at base position 323, 270.
			rect_level = GetRealRect((i%6)*160+163,(i/6)*108+162,154,100);
			
			if (i<LevelSelection.LevelsUnlocked[currentWorld])
			{
				complete = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
				// Locked because neither this level nor the one before it was completed; a grey
				// background is used when the stars are not enough either.
				if (complete == 0 && !last_level_completed)
				{
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
					if(sum_stars < LevelSelection.LevelStarsNeeded[currentWorld][i])
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
					if (GUI.Button(rect_level, "",levelbuttonstyle) && !alerta_visible)	//每个关卡的按钮，x按钮
					{
						Debug.Log("!!!!!!!!!!GetUnlockedLevelNum:"+i);
						// With the payment UI and a network, the player gets the open-all offer.
						// Without a network, the offer covers the left or right part instead,
						// chosen from the clicked index and the player's progress.
						if(AndroidManager.GameUIState_showUI == true)
						{
						if(AndroidManager.GetInstance().JudgIsNetWork()){
							alerta_buttons = true;
							mERA_buttons_openAll = true;
							createAlerta(LocaleManager.getLiteral("OPENALL_HINTWORDS"));
						}else{
							if(i < 12)
							{
								alerta_buttons = true;
								mERA_buttons_openLeft = true;
								createAlerta(LocaleManager.getLiteral("OPENLEFT_HINTWORDS"));
							}else{
								// JudgLevelNUM is the larger of GetUnlockedLevelNum and
								// getNewLevel minus one, or only the former when getNewLevel is 1;
								// below 11 the left part is offered. With levels 1 to 3 completed
								// and nothing bought, it is 3, so the left part is offered.
								int JudgLevelNUM = 0;
								if(getNewLevel(currentWorld) - 1 == 0)
								{
									JudgLevelNUM = GetUnlockedLevelNum();
								}else{
									if(GetUnlockedLevelNum() > getNewLevel(currentWorld) - 1 )
									{
										JudgLevelNUM = GetUnlockedLevelNum();
									}else{
										JudgLevelNUM = getNewLevel(currentWorld) - 1;
									}
								}
								if(JudgLevelNUM < 11)
								{
									alerta_buttons = true;
									mERA_buttons_openLeft = true;
									createAlerta(LocaleManager.getLiteral("OPENLEFT_HINTWORDS"));
								}else{
									alerta_buttons = true;
									mERA_buttons_openRight = true;
									createAlerta(LocaleManager.getLiteral("OPENRIGHT_HINTWORDS"));
								}
							}
						}
						}else{
							//这里不显示payui界面，直接解锁该关卡
							if(AndroidManager.GetInstance().JudgIsNetWork() && !waiting_open_all)
							{
								// Because OnGUI starts a new coroutine on every pass, this flag
								// keeps a second purchase from starting during the three-second
								// wait.
								waiting_open_all = true;
								InAppPayments.ShowSystemTips(LocaleManager.getLiteral("NOUI_TIPS_OPENLEVEL"));
								yield return new WaitForSeconds(3);
								InAppPayments.OpenAllMission(301);
								waiting_open_all = false;
								yield break;	// resumed outside OnGUI: draw nothing more
							}
						}
					}
					
					if (LevelSelection.LevelStarsNeeded[currentWorld][i] > 0)
					{
						rect_star = new Rect(rect_level.xMin+bw*0.58f,rect_level.yMax-bw*0.22f,bw*0.13f,bw*0.13f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star, "",levelbuttonstyle);
						
						if (state == 4)
						{
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.13f,rect_level.yMax-bw*0.22f,rect_level.width,bw*0.15f,25,LocaleManager.getLiteral("STARS_NEEDED_2","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}
					}
				}
				else
				{
					levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
					snum = ""+(i+1);
					// Not yet completed and too few stars from earlier levels: the button only
					// plays the error sound and shows the not-enough-stars alert with its single
					// next button.
					if (complete == 0 && sum_stars < LevelSelection.LevelStarsNeeded[currentWorld][i])	//已经完成星星数不够
					{
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
						if (GUI.Button(rect_level, "",levelbuttonstyle))	//关卡选择界面的按钮
						{
							AudioSource.PlayClipAtPoint(error_clip, transform.position);
							createAlerta(LocaleManager.getLiteral("NOT_ENOUGH_STARS"));	//显示星星不够的提示
							alerta_buttons = false;
							alerta_buttons_Buy = true;
						}
						
						rect_star = new Rect(rect_level.xMin+bw*0.1f,rect_level.yMax-bw*0.15f,bw*0.15f,bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star, "",levelbuttonstyle);
						if (state == 4)
						{
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.25f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,14,LocaleManager.getLiteral("STARS_NEEDED","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}
					}
					else
					{
						if (GUI.Button(rect_level, "",levelbuttonstyle) && !alerta_visible)	//进入关卡创建游戏时执行的代码
						{
							// The && stops before the decrement when stamina is unlimited, so
							// those players spend nothing. A spend that leaves
							// DefaultIntentsLeft-1, as from 50 to 49, starts a new countdown of
							// one full period and saves its start time, while a spend from 30 to
							// 29 leaves the running countdown alone.
							isCanEnterPlay = intents_left_infinite == 1 || intents_left > 0;
							if (!isCanEnterPlay) showBuyIntentWithButton(); else {
							if (intents_left_infinite != 1 && --intents_left == DefaultIntentsLeft-1)
							{	// a spend from the full count starts the countdown to the next point
								AndroidManager.SurplusTime = RecoveryOneIntentLeftTime;
								intents_left_last_time = System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
								PlayerPrefs.SetString("intentsLeftLastTime",intents_left_last_time);
							}
							PlayerPrefs.SetInt("intents_left",intents_left);
							PlayerPrefs.Save();
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							// Setting next_level starts the loading overlay below; the scene loads
							// two seconds later.
							currentLevel = i+1;
							last_state = 4;
							next_level = i+1;
							next_level_time = Time.realtimeSinceStartup;
							AndroidManager.GetInstance().CloseBanner();
							AndroidManager.GetInstance().ShowAllAd();
							}
						}
						if (state == 4)
							showLabel(rect_level.left+rect_level.width*0.02f,rect_level.top,rect_level.width*0.8f,rect_level.height,55,snum);
					}
					
					//画关卡的数量
					
					for (int j=0; j<complete-1; j++)
					{
						// Draws complete-1 stars stacked upward along the right edge, so a value
						// of 4 gives three stars and -1 gives none.
						rect_star = new Rect(rect_level.xMax-bw*0.21f,rect_level.y+rect_level.height*0.55f-bw*0.12f*j,bw*0.15f,bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star, "",levelbuttonstyle);
					}
				}
			}
			else
			{
				//如果该关卡没有解锁以后的关卡
				Color old_color = GUI.color;
				// Levels beyond LevelsUnlocked are drawn at half alpha. On Android or iOS,
				// pressing one offers a coin unlock when enough coins are held, or else goes to
				// the coin purchase screen; on other platforms it opens the store.
				GUI.color = new Color(1, 1, 1, old_color.a*0.5f);
				levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
				if(sum_stars < LevelSelection.LevelStarsNeeded[currentWorld][i])
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
				if (GUI.Button(rect_level, "",levelbuttonstyle) && !alerta_visible)	//锁住的小关的创建
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
					{
						if (LevelSelection.coins_manager.GetPoints() >= LevelSelection.era_unlock_price) {
							alerta_buttons = true;
							alerta_waiting = true;
							createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS",
							                                      "coins", 
							                                      ""+LevelSelection.coins_manager.GetPoints(),
							                                      "price", 
							                                      ""+LevelSelection.era_unlock_price));
						} else {
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							world_selected_to_purchase = currentWorld;
							last_state = 4;
							state = 7;
							time_start = Time.realtimeSinceStartup;						
						}
					}
					else
						LevelSelection.goToAppStore();
				}
				
				if (LevelSelection.LevelStarsNeeded[currentWorld][i] > 0)
				{
					rect_star = new Rect(rect_level.xMin+bw*0.1f,rect_level.yMax-bw*0.15f,bw*0.15f,bw*0.15f);
					levelbuttonstyle.normal.background = (Texture2D)tex_star;
					GUI.Button(rect_star, "",levelbuttonstyle);
					
					default_anchor = TextAnchor.MiddleLeft;
					if (state == 4)
						showLabel(rect_level.xMin+bw*0.25f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,14,LocaleManager.getLiteral("STARS_NEEDED","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
				}
				
				GUI.color = old_color;
			}
			
			// A -1 value counts as completed for the next level and adds no stars, since its
			// absolute value minus one is 0. Values of 4, 3 and 2 on the first three levels give a
			// sum_stars of 6.
			if (complete == 0)
				last_level_completed = false;
			else
			{
				last_level_completed = true;
				
				complete = complete>=0?complete:complete*-1;
				
				sum_stars += complete-1;
			}
		}
		
		if (state == 4)
		{
			default_anchor = TextAnchor.UpperRight;
			showLabel(Screen.width*0.4f,Screen.height*0.13f,Screen.width*0.2f,Screen.height*0.1f,70,LocaleManager.getLiteral("NAME_WORLD_"+(currentWorld+1)));
			default_anchor = TextAnchor.UpperRight;
			showLabel(Screen.width*0.52f,Screen.height*0.147f,Screen.width*0.25f,Screen.height*0.1f,50,LocaleManager.getLiteral("YOU_HAVE_STARS","stars",""+sum_stars));
			
			rect_star = new Rect(Screen.width*0.78f+Screen.height*0.03f,Screen.height*0.14f,bw*0.2f,bw*0.2f);
			levelbuttonstyle.normal.background = (Texture2D)tex_star;
			GUI.Button(rect_star, "",levelbuttonstyle);
		}
		
		
		float aw = Screen.width*0.09f;
		float am = Screen.height*0.03f;
		// The back button is sized from the screen in pixels rather than through GetRealRect.
		Rect backRect = new Rect(am,Screen.height-am-aw*0.9f,aw*1.5f,aw);
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;	//按钮处理返回功能
		if (GUI.Button(backRect, "",buttonstyle)) //退后
		{
			Debug.Log("=============4======================");
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 2;
			last_state = 3;
			time_start = Time.realtimeSinceStartup;
			Debug.Log("======4======");
			AndroidManager.GetInstance().CloseBanner();
		}
		
		// During the first two seconds the volume fades from 1 to 0 when sound is on. After that,
		// the first level of worlds 0 to 3 loads its intro scene, and other levels load through
		// preloadLevel; all_black limits that to one call, and an open alert delays it.
		if (next_level > 0)	//进入游戏产生过场
		{
			float dif = Time.realtimeSinceStartup - next_level_time;
			if (dif >= 2)
			{
				if (currentLevel == 1 && currentWorld <= 3)
					Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+"intro");
				else
				{
					if (!alerta_visible)
					{
						if (!all_black)
							preloadLevel();
					}
				}
				all_black = true;
				
			} else {
				all_black = false;
				if (audio_active == 1)
					AudioListener.volume = 1-dif;
			}
			
			buttonstyle.normal.background = (Texture2D)tex_renmetra;
			// Setting is_changingScene makes the level loop stop at its first pass on later calls,
			// so the level buttons are no longer drawn behind the overlay.
			is_changingScene = true;
			if (GUI.Button(rect_full, "", buttonstyle))	//进入游戏的指示按钮
			{
			}
			
			buttonstyle.normal.background = (Texture2D)tex_gameTipsBg;
			GUI.Box(rect_gameTipsBg,"",buttonstyle);
			
			showLabel(0,Screen.height*0.73f,Screen.width,Screen.height*0.1f,70,LocaleManager.getLiteral(gameTipsWords));
			
			yield return 1;
		}
	}
	
	/// <summary>
	/// Draws outlined text. The rect is divided by new_scale and GUI.matrix is multiplied by it, so
	/// the style's fixed font size appears scaled. Five black copies at small offsets form the
	/// outline before the coloured text is drawn on top; afterwards the previous matrix is restored
	/// and the default anchor and colour are reset.
	/// </summary>
	public static void showLabel(float x, float y, float w, float h, float fs, string text) {
		//必须把绘制的界面放入更改全局视图，不然在高版本机器上绘制界面会因为字符的大小变为原来的0.6倍
		if(textstyle == null)
		{
			textstyle = new GUIStyle();
			textstyle.fontSize = (int)fs;
			textstyle.font = (Font)Resources.Load("Fonts/myfont");
			textstyle.normal.textColor = Color.white;
			textstyle.wordWrap = true;
		}
		textstyle.alignment = default_anchor;
		// The first caller's fs sets the style's font size, so the visible size is that size times
		// new_scale; on a 1280-wide screen, fs 50 gives a scale of 1.6*0.625 = 1.0.
		float new_scale = Screen.width/800.0f * (fs/80.0f);
		Rect rect = new Rect(x/new_scale, y/new_scale, w/new_scale, h/new_scale);
		Matrix4x4 matrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * new_scale);	
			
			
		// d is in scaled units, so the outline offset is 0.001 of the screen width in pixels,
		// about 1.3 pixels on a 1280-wide screen.
		float d = 0.001f/new_scale*Screen.width;
		// 绘制描边效果
		textstyle.normal.textColor = new Color(0,0,0,1);
		// The black copies land at (2d,2d), (-d,0), (d,0), (0,-d) and (0,d) from the target rect;
		// the steps below bring the rect back and draw the coloured text 0.2d up and to the left
		// of it.
		rect.x = rect.x+d*2;
		rect.y = rect.y+d*2;
		GUI.Label(rect,text,textstyle);
		rect.x = rect.x-d*3;
		rect.y = rect.y-d*2;
		GUI.Label(rect,text,textstyle);
		rect.x = rect.x + d*2;
		GUI.Label(rect,text,textstyle);
		rect.x = rect.x - d;
		rect.y = rect.y - d;
		GUI.Label(rect,text,textstyle);
		rect.y = rect.y + d*2;
		GUI.Label(rect,text,textstyle);
		
		// 绘制中间内容
		textstyle.normal.textColor = default_color;
		rect.y = rect.y - d;
		rect.y = rect.y-d*0.2f;
		rect.x = rect.x-d*0.2f;
		GUI.Label(rect,text,textstyle);
		
		GUI.matrix = matrix; 
		default_anchor = TextAnchor.MiddleCenter;
		default_color = Color.white;
	}

	public void preloadLevel()
	{
		loadLevel();
	}
	
	/// <summary>
	/// Builds the scene name from the world path and the level's number in LevelNumbers, padded to
	/// two digits, so 7 becomes "07" and 12 stays "12"; currentLevel must be at least 1.
	/// </summary>
	static public void loadLevel()
	{
		string start_num = "";
		int num = LevelSelection.LevelNumbers[currentWorld][currentLevel-1];
		if (num < 10)
			start_num = start_num+"0"+num;
		else
			start_num = start_num+num;
		
		Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+start_num);		//加载场景
	}
	
	/// <summary>
	/// Advances past a level. At the world's last level, or past LevelsUnlocked while
	/// world_unlocked is false, it picks the menu state, moving to the next world or to the credits
	/// after the last one, and loads the intro scene. Otherwise it moves to the next level and
	/// loads it, unless the world's earned stars are below that level's requirement and the level
	/// was never completed, in which case the intro scene loads instead.
	/// </summary>
	static public void loadNextLevel()
	{
		if (currentLevel >= LevelSelection.LevelCount[currentWorld] || (!world_unlocked && currentLevel >= LevelSelection.LevelsUnlocked[currentWorld]))
		{
			if (!world_unlocked && currentLevel >= LevelSelection.LevelsUnlocked[currentWorld])
			{
				state = 4;
				last_state = 4;
			}
			else
			{
				state = 3;
				last_state = 3;
				// After the last world, the menu opens on the credits start (state 10); a
				// following world without levels leaves the player on world selection.
				if (currentWorld >= LevelSelection.LevelCount.Length-1)
				{
					state = 10;
					last_state = 2;
				}
				else if (LevelSelection.LevelCount[currentWorld+1] == 0)
				{
					state = 3;
					last_state = 3;
				} 
				else
				{
					currentWorld++;
					scrollDest = (1-currentWorld)*(bw_w+bm);
					unlocking_level = currentWorld;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			Application.LoadLevel("intro_level");
		}
		else
		{
			//运用数组的形式实现管理
			currentLevel++;
			//防止跨中解锁
			int starsNum = AndroidManager.GetInstance().countCurrentWorldEarnedStars();
			if(LevelSelection.LevelStarsNeeded[currentWorld][currentLevel-1] > starsNum)
			{
				Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!LoadLevel ["+currentWorld+"] ["+currentLevel+"]");
				if(PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+currentLevel,0) > 0)	//闯过但是无解锁
				{
					loadLevel();
				}else{
					Application.LoadLevel("intro_level");
				}
			}else{
				loadLevel();
			}
		}
	}
	
	/// <summary>
	/// With enough coins it goes straight back to the level grid. Otherwise it shows the balance,
	/// the price and an unlock button that returns to the grid for world_selected_to_purchase.
	/// </summary>
	public  void drawCoinsPurchase()
	{
		if (LevelSelection.coins_manager.GetPoints() >= LevelSelection.era_unlock_price)
		{
			state = 4;
			last_state = 3;
		}
		else
		{
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.22f ,Screen.height*0.1f,Screen.width*0.5f,Screen.height*0.1f,25,LocaleManager.getLiteral("YOU_HAVE_STARS","stars",""+LevelSelection.coins_manager.GetPoints()));
			
			rect_star = new Rect(Screen.width*0.6f,Screen.height*0.1f,bw*0.2f,bw*0.2f);
			levelbuttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(rect_star, "",levelbuttonstyle);
			
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f,Screen.height*0.2f,Screen.width*0.6f,Screen.height*0.3f,20,LocaleManager.getLiteral("YOU_NEED_COINS","coins",""+LevelSelection.era_unlock_price));
			
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f,Screen.height*0.6f,Screen.width*0.6f,Screen.height*0.3f,25,LocaleManager.getLiteral("UNLOCK_GOOGLE_PLAY"));
			
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
			if (GUI.Button(new Rect(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width), "",levelbuttonstyle))
			{
				currentWorld = world_selected_to_purchase;
				state = 4;
				last_state = 3;
				time_start = Time.realtimeSinceStartup;
				waiting_result = false;
			}
			
			showLabel(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width,46,LocaleManager.getLiteral("UNLOCK_ERA"));
			
			buttonstyle.normal.background = (Texture2D)tex_backbutton;	//按钮处理返回功能
			if (GUI.Button(rect_button_back, "",buttonstyle)) //退后
			{
				Debug.Log("=============5======================");
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 4;
				last_state = 7;
				time_start = Time.realtimeSinceStartup;
			}
		}
	}
	
	/// <summary>
	/// Offers the coin unlock again: a confirm alert when enough coins are held, the purchase
	/// screen otherwise. Back returns to world selection, moved on to the next world.
	/// </summary>
	public  void drawProposeUnlock()
	{
		default_anchor = TextAnchor.UpperCenter;
		showLabel(Screen.width*0.22f ,Screen.height*0.2f,Screen.width*0.5f,Screen.height*0.2f,30,LocaleManager.getLiteral("YOU_HAVE_STARS","stars",""+LevelSelection.coins_manager.GetPoints()));
		rect_star = new Rect(Screen.width*0.57f,Screen.height*0.2f,bw*0.4f,bw*0.4f);
		levelbuttonstyle.normal.background = (Texture2D)tex_coins;
		GUI.Button(rect_star, "",levelbuttonstyle);
		
		default_anchor = TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.3f,20,LocaleManager.getLiteral("YOU_CAN_UNLOCK","price",""+LevelSelection.era_unlock_price));
		
		levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
		if (GUI.Button(new Rect(Screen.width*0.25f,Screen.height*0.56f,Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width), "",levelbuttonstyle))
		{
			if (LevelSelection.coins_manager.GetPoints() >= LevelSelection.era_unlock_price) {
				alerta_buttons = true;
				alerta_waiting = true;
				createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS",
				                                      "coins", 
				                                      ""+LevelSelection.coins_manager.GetPoints(),
				                                      "price", 
				                                      ""+LevelSelection.era_unlock_price));
			} else {
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				world_selected_to_purchase = currentWorld;
				last_state = 4;
				state = 7;
				time_start = Time.realtimeSinceStartup;
			}
		}
		
		showLabel(Screen.width*0.25f,Screen.height*0.56f,Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width,46,LocaleManager.getLiteral("UNLOCK_ERA"));
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;	//按钮处理返回功能
		if (GUI.Button(rect_button_back, "",buttonstyle)) //退后
		{
			Debug.Log("=============6======================");
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			time_start = Time.realtimeSinceStartup;
			state = 3;
			last_state = 3;
			// From world 1 the scroll starts at -(bw_w+bm), and the target becomes -2*(bw_w+bm) as
			// currentWorld moves to 2.
			scrollOffset = -currentWorld*(bw_w+bm);
			scrollCurrent = -currentWorld*(bw_w+bm);
			currentWorld++;
			scrollDest = -currentWorld*(bw_w+bm);
			unlocking_level = currentWorld;
		}
	}
	
	/// <summary>
	/// Both overlays return to state 2 with last_state 2, so the main menu reappears without a
	/// slide.
	/// </summary>
	public void showHelp()
	{
		GUI.DrawTexture(GetRealRect(240,110,850,540),tex_help);
		Rect haccept;
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		haccept = GetRealRect(20,610,140,94);
		if (GUI.Button(haccept, "",buttonstyle))
		{
			Debug.Log("=============7=====================");
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 2;
			last_state = 2;
			time_start = Time.realtimeSinceStartup;
		}
	}
	
	public void showAbout()
	{
		GUI.DrawTexture(GetRealRect(260,130,760,500),tex_about);
		Rect haccept;
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		haccept = GetRealRect(540,520,173,95);
		
		if (GUI.Button(haccept, "",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 2;
			last_state = 2;
			time_start = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// Draws tex_ready3 tinted black at 55 percent of alpha, then leaves GUI.color white at the
	/// given alpha.
	/// </summary>
	public void showBG3(float alpha)
	{
		GUI.color = new Color(0, 0, 0, 0.55f*alpha);
		buttonstyle.normal.background = (Texture2D)tex_ready3;
		
		GUI.DrawTexture(rect_bg3, tex_ready3,ScaleMode.StretchToFill);
		GUI.color = new Color(1, 1, 1, alpha);
	}

	/// <summary>
	/// Returns the highest level number in currentWorld saved with a negative value, which
	/// OpenAllPoints writes for purchased levels. With levels 1 to 11 bought it returns 11; with
	/// none bought it returns 0.
	/// </summary>
	public static int GetUnlockedLevelNum()
	{
		int gotone = 0;
		for (int i = 0; i < LevelSelection.LevelCount[currentWorld]; i++)
		{
			int complete = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
			if(complete < 0)
			{
				gotone = i+1;
			}
		}
		
		return gotone;
	}
	
	
	/*
	 * 小关开锁
	 */
	public static void OpenAllPoints()
	{
		// Saves -1 for every unplayed level of currentWorld, which the level grid treats as
		// playable and getNewLevel does not count as completed; already completed levels keep
		// their stars.
		open_allpoints = false;
		
		for (int i = 0; i < LevelSelection.LevelCount[currentWorld]; i++)
		{
			int complete = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
			if(complete == 0)
			{
				//赋一个负值给小关，之前的判断语句为 >= 1   修改为>0
				PlayerPrefs.SetInt("LevelComplete_"+currentWorld+"_"+(i+1),-1);
			}
			
		}
		PlayerPrefs.SetInt("isHadZbyz",1);
	}

	//添加一个支付接口的左右指定来判断OpenMission 去开锁什么时候开哪边！
	public static void OpenAllPoints(string loc)
	{
		open_allpoints = false;
		
		int length;
		// "left" opens levels 1 to 11, and any other value opens levels 1 to 23.
		if (loc == "left") length = 11; else length = 23;
		for (int i = 0; i < length; i++)
		{
			int complete = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
			if(complete == 0)
			{
				//赋一个负值给小关，之前的判断语句为 >= 1   修改为>0
				PlayerPrefs.SetInt("LevelComplete_"+currentWorld+"_"+(i+1),-1);
			}
		}
		PlayerPrefs.SetInt("isHadZbyz",1);
	}

	#region 新加的一些接口调用。。。
	
	/// <summary>
	/// Only stores the text and shows the alert; callers set the button flags separately, and the
	/// window is drawn from the next GUI pass.
	/// </summary>
	public static void createAlerta(string text)
	{
		alerta_text = text;
		alerta_visible = true;
	}

	/// <summary>
	/// Clears visibility and every button flag but leaves alerta_result, alerta_waiting and
	/// waiting_result, so callers such as drawMainMenu can still read the outcome.
	/// </summary>
	public void closeAlerta()
	{
		alerta_visible = false;
		alerta_buttons = false;
		alerta_buttons_Buy = false;
		
		mERA_buttons = false;
		mERA_buttons_Buy = false;
		mERA_buttons_openAll = false;
		mERA_buttons_openLeft = false;
		mERA_buttons_openRight = false;
		
		mERA_buttons_buyIntents = false;
		mERA_buttons_buycoins = false;
		mERA_buttons_unlockworld = false;
		mERA_State = 0;
	}

	// 创建弹窗
	public void showAlerta()
	{
		
		// The background and text are drawn first, then a full-screen window with no background
		// carries the buttons; the wider background is used for the world unlock alert.
		if (alerta_visible)
		{
			GUI.enabled = true;
			buttonstyle.normal.background = (Texture2D)tex_alertbg;
			if(mERA_buttons_unlockworld)
				GUI.Box(rect_openNewWorld_alertBg,"",buttonstyle);
			else
				GUI.Box(rect_alertBg,"",buttonstyle);
			
			if(mERA_buttons_unlockworld)
				showLabel(Screen.width*0.27f,Screen.height*0.26f,Screen.width*0.48f,Screen.height*0.30f,70,alerta_text);
			else
				showLabel(Screen.width*0.29f,Screen.height*0.26f,Screen.width*0.42f,Screen.height*0.30f,70,alerta_text);

			buttonstyle.normal.background = null;
			GUI.Window(0,new Rect(0,0,Screen.width,Screen.height),showAlertaWindow,"",buttonstyle);
		}
	}

	/// <summary>
	/// Window content for the alert. Without alerta_buttons, a single next button closes it;
	/// otherwise the first flag that is set chooses the yes and no buttons and their actions. With
	/// alerta_buttons_Buy or mERA_buttons_Buy set, no button is drawn here, so nothing in this
	/// window can close the alert.
	/// </summary>
	public  void showAlertaWindow(int windowID)
	{
		
		if (!alerta_buttons)	//如果按钮不可见的按钮为next按钮
		{
			buttonstyle.normal.background = (Texture2D)tex_next;
			if (GUI.Button(rect_next,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				closeAlerta();
			}
		}
		else
		{
			if (alerta_buttons_Buy)
			{
				return;
			}
			else // 显示的提示图
			{
				if (mERA_buttons)
				{
					buttonstyle.normal.background = (Texture2D)tex_1_era;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						// Application.LoadLevel switches scenes at the end of the frame, so the
						// download flag set after it is already in place when the download scene
						// starts.
						switch (mERA_State)
						{
						case 1:
							Application.LoadLevel("OBB_DOWNLOAD0");
							DownloadObb0.AutoDouwnLoad = true;
							break;
						case 2:
							Application.LoadLevel("OBB_DOWNLOAD1");
							DownloadObb1.AutoDouwnLoad = true;
							break;
						case 3:
							Application.LoadLevel("OBB_DOWNLOAD2");
							DownloadObb2.AutoDouwnLoad = true;
							break;
						case 4:
							Application.LoadLevel("OBB_DOWNLOAD3");
							DownloadObb3.AutoDouwnLoad = true;
							break;
						}
						alerta_result = true;
						closeAlerta();
					}
					
					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						
						alerta_result = false;
						closeAlerta();
					}
				} 
				else if(mERA_buttons_unlockworld){
					buttonstyle.normal.background = (Texture2D)tex_addcoins;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						Debug.Log("pay 6RMB");
						InAppPayments.requestPurchase(InAppPayments.buy_coins_12);
						alerta_result = true;
						closeAlerta();
					}
					buttonstyle.normal.background = (Texture2D)tex_backbutton;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						Debug.Log("cancel pay 6RMB");
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						
						alerta_result = false;
						closeAlerta();
					}
				} else if (mERA_buttons_Buy) {
					return;
				} else if (mERA_buttons_buyIntents) {
					buttonstyle.normal.background = (Texture2D)tex_addcoins;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						Debug.Log("buy intents   ok!!!!!!");
						InAppPayments.requestPurchase(InAppPayments.buy_coins_8);
						alerta_result = true;
						closeAlerta();
					}
					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Debug.Log("buy   cancel!!!!!!");
						
						alerta_result = false;
						closeAlerta();
						// Declining without a network opens the stamina pack overlay instead.
						if(!AndroidManager.GetInstance().JudgIsNetWork())
						{
							TLLiBaoType = 1;
							isShowTLLiBao = true;
						}
					}
				} else if (mERA_buttons_openAll) {
					buttonstyle.normal.background = (Texture2D)tex_addcoins;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						Debug.Log("open all   ok!!!!!!");
						InAppPayments.OpenAllMission(301);
						alerta_result = true;
						closeAlerta();
					}
					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Debug.Log("open all   cancel!!!!!!");
						
						alerta_result = false;
						closeAlerta();
					}
				} else if (mERA_buttons_openLeft) {
					buttonstyle.normal.background = (Texture2D)tex_addcoins;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						Debug.Log("open left   ok!!!!!!");
						InAppPayments.OpenLeftMission(301);
						alerta_result = true;
						closeAlerta();
						mERA_buttons_openLeft = false;
					}
					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Debug.Log("open left   cancel!!!!!!");
						
						alerta_result = false;
						closeAlerta();
						mERA_buttons_openLeft = false;
					}
				} else if (mERA_buttons_openRight) {
					buttonstyle.normal.background = (Texture2D)tex_addcoins;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						Debug.Log("open right   ok!!!!!!");
						InAppPayments.OpenRightMission(301);
						alerta_result = true;
						closeAlerta();
						mERA_buttons_openRight = false;
					}
					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Debug.Log("open right   cancel!!!!!!");
						
						alerta_result = false;
						closeAlerta();
						mERA_buttons_openRight = false;
					}
				} else if (mERA_buttons_buycoins)
				{
					buttonstyle.normal.background = (Texture2D)tex_addcoins;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						
						Debug.Log("buy coins  ok!!!!!!");
						/// 首先判断是不是首次充值20以上
						alerta_result = true;
						// The first-purchase flag is raised only while "FirstPayPush" is still 0.
						if(PlayerPrefs.GetInt("FirstPayPush",0)==0){
							InAppPayments.RMB20FirstPushing = true;
						}
						InAppPayments.requestPurchase(InAppPayments.buy_coins_3);
						closeAlerta();
					}
					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Debug.Log("buy coins   cancel!!!!!!");
						
						alerta_result = false;
						// Declining the coin offer opens the shop.
						InAppPayments.is_enabled = true;
						
						closeAlerta();
					}
				
				}
				else
				{
					// Plain yes/no alert: only alerta_result is set before closing, for
					// drawMainMenu's waiting_result handling.
					buttonstyle.normal.background = (Texture2D)tex_1_era;
					if (GUI.Button(rect_ok,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						
						alerta_result = true;
						closeAlerta();
					}

					buttonstyle.normal.background = (Texture2D)tex_2_eras;
					if (GUI.Button(rect_no,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						
						alerta_result = false;
						closeAlerta();
					}
					
				}
			}
		}
	}
	
	
	#endregion
}
