using System;

// The build's settings.
public class GlobalData {

	public static bool isChina = false;
	public static bool isAmazon = false;
	public static bool isLite = false;

	public static int BaseWidth = 1280;
	public static int BaseHeight = 720;

	// stars of a world that open the next one
	public static int FreeOpenWorldStars = 36;

	public static string UmengAppKey = "5000000000000000000000ff";
	public static bool WXShareEnable = false;

	// the expansion files, under the device's shared storage (the current directory here)
	public static string LoadOBBPath = "sdcard/Android/obb/com.uplay.traincrisis/";
	public static string LoadOBBPathmnt = "mnt/sdcard/Android/obb/com.uplay.traincrisis/";
	public static string OBBName0 = "main.1.com.uplay.traincrisis.obb";
	public static string OBBName1 = "main.2.com.uplay.traincrisis.obb";
	public static string OBBName2 = "main.3.com.uplay.traincrisis.obb";
	public static string OBBName3 = "main.4.com.uplay.traincrisis.obb";

	// the game's server: its base URL from the env var TRAINGAME_SERVER (unset: no server answers)
	private static string ServerBase { get { return Environment.GetEnvironmentVariable("TRAINGAME_SERVER"); } }
	public static string ServerDateURL { get { return ServerBase + "time"; } }
	public static string RankURL { get { return ServerBase + "rank"; } }
}
