/*
 * Grants a coin reward once per day along a five-step streak and shows it as a row of cards over a
 * dark overlay. Every member returns at once when LevelSelection.usesCoins is false. Start builds
 * the screen rectangles and textures. init reads the last connection time and streak day from
 * PlayerPrefs, pays the coins, and sets the static visible flag. OnGUI then draws the cards until
 * the play button clears visible.
 */
using UnityEngine;

[System.Serializable]
public class DailyRewards : MonoBehaviour {

	[System.NonSerialized]
	public static bool visible = false;

	/// <summary>
	/// Coin amount per streak day, indexed by the day value stored under RewardDays; its length
	/// also sets the number of cards drawn.
	/// </summary>
	private int[] daily_coins_reward;

	private int first_time_coins_reward = 0;

	private Rect[] box;

	private Rect[] box_title;

	private Rect[] box_footer;

	private Texture card_coins;

	private Texture textoverlay;

	private Rect fullWindowRect;

	private Texture go_texture;

	private Rect go_rect;

	private GUIStyle gobuttonstyle;

	/// <summary>
	/// Streak index paid on this run; cards with a higher index are drawn greyed.
	/// </summary>
	private int current_dia = 0;

	public DailyRewards() {
		daily_coins_reward = new int[]{50, 150, 350, 750, 2000};
	}

	public virtual void Start() {
		if (!LevelSelection.usesCoins) {
			return;
		}
		fullWindowRect = new Rect(-5, -5, Screen.width + 10, Screen.height + 10);
		textoverlay = (Texture)Resources.Load("Textures/uplay");
		card_coins = (Texture)Resources.Load("Textures/card_coins");
		go_texture = (Texture)Resources.Load("Buttons/play");
		go_rect = new Rect(Screen.width * 0.875f, Screen.height - Screen.width * 0.125f, Screen.width * 0.1f, Screen.width * 0.1f);
		gobuttonstyle = new GUIStyle();
		gobuttonstyle.normal.background = (Texture2D)go_texture;
		int total = daily_coins_reward.Length;
		box = new Rect[total];
		box_title = new Rect[total];
		box_footer = new Rect[total];
		float box_left_posX = Screen.width * 0.04f;
		for (int i = 0; i < total; i++) {
			// Screen.width / (total + 1) is integer division. For example, at width 1200 with 5
			// days the step is 200 * 1.1 = 220, so x = 48, 268, 488 and so on, each card 240 wide.
			box[i] = new Rect(box_left_posX + Screen.width / (total + 1) * i * 1.1f, Screen.height * 0.33f, Screen.width / total, Screen.height * 0.33f);
			// The title sits above the card: its top is 90% of the card's top edge.
			box_title[i] = new Rect(box[i].x, box[i].yMin * 0.9f, box[i].width, Screen.height * 0.1f);
			box_footer[i] = new Rect(box[i].x, box[i].y, box[i].width, box[i].height);
		}
	}

	public virtual void init() {
		if (!LevelSelection.usesCoins) {
			return;
		}
		string last_connection = PlayerPrefs.GetString("LastConnection", string.Empty);
		// A first run only stores a baseline: it pays first_time_coins_reward when the balance is
		// zero and starts the streak at day 0 without showing the popup.
		if (last_connection == string.Empty) {
			if (LevelSelection.coins_manager.GetPoints() == 0) LevelSelection.coins_manager.AwardPoints(first_time_coins_reward);
			PlayerPrefs.SetInt("RewardDays", 0);
			PlayerPrefs.SetString("LastConnection", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			PlayerPrefs.Save();
		} else {
			System.DateTime early = System.DateTime.Parse(last_connection);
			// Whole days elapsed, rounded down. Less than one day does nothing, and the timestamp
			// is kept, so the next reward counts from the last paid one.
			int dif_days = ((int)Mathf.Floor(((float)System.DateTime.Now.Subtract(early).TotalDays)));
			if (dif_days >= 1) {
				int days = PlayerPrefs.GetInt("RewardDays", 0);
				// A gap over one day resets to -1 so the increment lands on day 0. For example,
				// stored day 2 with a one-day gap pays day 3 (750); a three-day gap pays day 0
				// (50); stored day 4 wraps to day 0.
				if (dif_days > 1) days = -1;
				days++;
				if (days >= daily_coins_reward.Length) days = 0;
				current_dia = days;
				LevelSelection.coins_manager.AwardPoints(daily_coins_reward[days]);
				PlayerPrefs.SetInt("RewardDays", days);
				PlayerPrefs.SetString("LastConnection", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				PlayerPrefs.Save();
				if (!GlobalData.isChina) visible = true;
			}
		}
	}

	public virtual void Update() {
	}

	public virtual void OnGUI() {
		if (!LevelSelection.usesCoins) {
			return;
		}
		if (visible) {
			GUI.depth = -1;
			fillFondoNegro();
			int total = daily_coins_reward.Length;
			for (int i = 0; i < total; i++) {
				// GUI.color is not reset inside the loop, which is fine because once i passes
				// current_dia, every later card is greyed too.
				if (i > current_dia) GUI.color = new Color(0.6f, 0.6f, 0.6f);
				GUI.DrawTexture(box[i], card_coins, ScaleMode.ScaleToFit);
				MainMenu.default_anchor = TextAnchor.MiddleCenter;
				MainMenu.showLabel(box_title[i].x, box_title[i].y, box_title[i].width, box_title[i].height, 40, LocaleManager.getLiteral("PREMIO_DIA_" + (i + 1)));
				MainMenu.showLabel(box_footer[i].x, box_footer[i].y, box_footer[i].width, box_footer[i].height, 44, MainMenu.formatNumber(daily_coins_reward[i] + string.Empty) + " ");
			}
			GUI.color = Color.white;
			// The play button is the only thing that hides the popup.
			if (GUI.Button(go_rect, string.Empty, gobuttonstyle)) visible = false;
		}
	}

	protected virtual void fillFondoNegro() {
		if (!LevelSelection.usesCoins) {
			return;
		}
		// The caller's tint is saved and restored so the 90% black overlay does not darken the
		// cards drawn after it.
		Color auxCol = GUI.color;
		GUI.color = Color.black;
		Color overlayColor = GUI.color;
		overlayColor.a = 0.9f;
		GUI.color = overlayColor;
		GUI.DrawTexture(this.fullWindowRect, this.textoverlay, ScaleMode.StretchToFill);
		GUI.color = auxCol;
	}
}
