using UnityEngine;

[System.Serializable]
public class WorldUpdater : MonoBehaviour {
	public int num_tnt = 0;

	/// <summary>
	/// Static fields keep their values across scene loads, so Start resets each of them for the new
	/// level.
	/// </summary>
	[System.NonSerialized] public static int num_clicks = 0;
	[System.NonSerialized] public static float start_time = 0;
	[System.NonSerialized] public static int state = 0;	// 0 until the level runs
	[System.NonSerialized] public static bool finished = false;
	[System.NonSerialized] public static int num_tnt_restantes = 0;
	[System.NonSerialized] public static float time_last_bomb = 0;
	[System.NonSerialized] public static int num_trenes_equibocados = 0;
	[System.NonSerialized] public static int num_trenes_descarrilados = 0;
	[System.NonSerialized] public static int[] passengers_earned = new int[4];
	[System.NonSerialized] public static bool Purches_skipSuccess = false;
	[System.NonSerialized] public static int CountMyCoinsNumber = 0;
	[System.NonSerialized] public static int curPointState = 0;

	/// <summary>
	/// state is 0 until Start sets ESTADO_JUGANDO.
	/// </summary>
	const int ESTADO_JUGANDO = 1;
	const int ESTADO_GANADO = 2;
	const int ESTADO_PERDIDO = 3;
	const int NUM_ESTRELLAS = 3;

	[System.NonSerialized] static string error_cause;
	[System.NonSerialized] static string tutorial_text;
	[System.NonSerialized] static int alert_type = -1;
	private float time_finished;

	private GUIStyle butstyle;
	private Texture tex_bg;
	private Texture tex_star;
	private Texture tex_next;
	private Texture tex_back;
	private Texture tex_retry;
	private Texture tex_no;

	/// <summary>
	/// Only the first cause is kept until Start clears it, so the end screen shows what went wrong
	/// first.
	/// </summary>
	public static void setErrorCause(string key) {
		if (error_cause == null) error_cause = key;
	}

	public static void createTutorialText(string text) {
		tutorial_text = text;
	}

	public static void destroyTutorial() {
		tutorial_text = null;
	}

	public static void setAlertType(int t) {
		alert_type = t;
	}

	public static void GoBack() {
		MainMenu.state = 4;	// the menu opens on the level selection
		Application.LoadLevel("intro_level");
	}

	public virtual void Start () {
		num_clicks = 0;
		// The per-level inspector count is copied into the static that other scripts read.
		num_tnt_restantes = num_tnt;
		time_last_bomb = 0;
		num_trenes_equibocados = 0;
		num_trenes_descarrilados = 0;
		passengers_earned = new int[4];
		Purches_skipSuccess = false;
		finished = false;
		error_cause = null;
		tutorial_text = null;
		alert_type = -1;
		AndroidManager.GetInstance().setCurrentPath(1);	// 0 is the menu: InAppPayments draws the menu background there

		butstyle = new GUIStyle();
		tex_bg = (Texture)Resources.Load("Textures/pause_bg");
		tex_star = (Texture)Resources.Load("Buttons/star");
		tex_next = (Texture)Resources.Load("Buttons/next");
		tex_back = (Texture)Resources.Load("Buttons/back");
		tex_retry = (Texture)Resources.Load("Buttons/recover");
		tex_no = (Texture)Resources.Load("Buttons/2_eras");

		// The zero point for click times that Bank and Barrier hand to SolutionRecorder.
		start_time = Time.realtimeSinceStartup;
		state = ESTADO_JUGANDO;
	}

	public virtual void Update () {
		// Any left click dismisses a shown tutorial text.
		if (tutorial_text != null && Input.GetMouseButtonDown(0))
			destroyTutorial();
		// A bought skip is consumed once. It is checked before the finished guard, so a skip
		// bought after a loss still turns the level into a win.
		if (Purches_skipSuccess) {
			Purches_skipSuccess = false;
			if (state != ESTADO_GANADO) ganar();
		}
		// Once finished, the outcome is frozen.
		if (finished) return;

		// won when every locomotive has stopped at its station; lost when a train crashes or stops where it should not
		TrainMovement[] trenes = FindObjectsOfType(typeof(TrainMovement)) as TrainMovement[];
		int locos = 0;
		int locos_ok = 0;
		bool perdido = false;
		foreach (TrainMovement tren in trenes) {
			// A derailed piece loses the level even if it is a wagon or untagged, since this runs
			// before the filter.
			if (tren.descarrilado == 1) perdido = true;
			// Only locomotives tagged "Player" count toward the win.
			if (tren.is_wagon || tren.tag != "Player") continue;
			locos++;
			if (tren.finalizado_ok) locos_ok++;
			else if (tren.finalizado) perdido = true;
		}
		// A loss wins over a win found in the same frame. A level with no locomotives never wins.
		if (perdido) acabar(ESTADO_PERDIDO);
		else if (locos > 0 && locos_ok == locos) ganar();
	}

	void ganar () {
		string key = "LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel;
		// 1 + 3 = 4 is saved. OnGUI draws curPointState - 1 = 3 stars.
		curPointState = 1 + NUM_ESTRELLAS;
		// The key is built from world and level; world 1, level 3 gives "LevelComplete_1_3".
		PlayerPrefs.SetInt(key, curPointState);
		PlayerPrefs.Save();
		acabar(ESTADO_GANADO);
	}

	void acabar (int s) {
		state = s;
		finished = true;
		// Real time, so the two-second delay in OnGUI does not depend on Time.timeScale.
		time_finished = Time.realtimeSinceStartup;
	}

	public virtual void OnGUI () {
		if (tutorial_text != null && !finished)
			MainMenu.showLabel(Screen.width*0.1f, Screen.height*0.8f, Screen.width*0.8f, Screen.height*0.15f, 50, tutorial_text);

		// the end screen, once the flag, fireworks or explosion have been seen
		if (finished && Time.realtimeSinceStartup - time_finished > 2) {
			// GUI.enabled is global state: the end screen's buttons stay off while the stamina
			// alert (alert_type 0) is open, and it is set back to true below.
			GUI.enabled = alert_type != 0;
			butstyle.normal.background = (Texture2D)tex_bg;
			GUI.Box(MainMenu.GetRealRect(204, 150, 870, 450), "", butstyle);
			if (state == ESTADO_GANADO) {
				MainMenu.showLabel(Screen.width*0.2f, Screen.height*0.24f, Screen.width*0.6f, Screen.height*0.12f, 70, LocaleManager.getLiteral("LEVEL_COMPLETE"));
				// Stars sit 100 reference units apart: three stars at x 500, 600 and 700.
				for (int i = 0; i < curPointState - 1; i++)
					GUI.DrawTexture(MainMenu.GetRealRect(500 + i*100, 290, 80, 80), tex_star);
			} else
				MainMenu.showLabel(Screen.width*0.2f, Screen.height*0.24f, Screen.width*0.6f, Screen.height*0.2f, 60, LocaleManager.getLiteral(error_cause));
			// The total over all four passenger slots.
			int pasajeros = passengers_earned[0] + passengers_earned[1] + passengers_earned[2] + passengers_earned[3];
			MainMenu.showLabel(Screen.width*0.2f, Screen.height*0.52f, Screen.width*0.6f, Screen.height*0.07f, 50, LocaleManager.getLiteral("NUM_CLICKS", "clicks", "" + num_clicks));
			MainMenu.showLabel(Screen.width*0.2f, Screen.height*0.59f, Screen.width*0.6f, Screen.height*0.07f, 50, LocaleManager.getLiteral("PASSENGERS_EARNED", "passengers", "" + pasajeros));

			butstyle.normal.background = (Texture2D)tex_back;
			if (GUI.Button(MainMenu.GetRealRect(400, 470, 172, 115), "", butstyle))
				GoBack();
			if (state == ESTADO_GANADO) {
				butstyle.normal.background = (Texture2D)tex_next;
				// Past the world's last level (currentLevel >= LevelCount), next leads to the
				// final film instead of a level.
				if (GUI.Button(MainMenu.GetRealRect(708, 470, 172, 115), "", butstyle))
					if (MainMenu.currentLevel >= LevelSelection.LevelCount[MainMenu.currentWorld])
						Application.LoadLevel(LevelSelection.LevelPath[MainMenu.currentWorld] + "final");	// the world's final film goes on to the next
					else
						MainMenu.loadNextLevel();
			} else {
				butstyle.normal.background = (Texture2D)tex_retry;
				// Retry reloads the current scene by name, so Start resets every static.
				if (GUI.Button(MainMenu.GetRealRect(708, 470, 172, 115), "", butstyle))
					Application.LoadLevel(Application.loadedLevelName);
			}
			GUI.enabled = true;
		}

		// out of stamina: shown while the stamina purchase that comes with it is asked for
		if (alert_type == 0) {
			// Drawn after the end screen, so the alert lies on top of it.
			butstyle.normal.background = (Texture2D)tex_bg;
			GUI.Box(MainMenu.GetRealRect(344, 175, 604, 361), "", butstyle);
			MainMenu.showLabel(Screen.width*0.29f, Screen.height*0.26f, Screen.width*0.42f, Screen.height*0.30f, 70, LocaleManager.getLiteral("BUY_INTENTS_HINTWORDS"));
			butstyle.normal.background = (Texture2D)tex_no;
			// This button only closes the alert.
			if (GUI.Button(MainMenu.GetRealRect(420, 410, 140, 80), "", butstyle))
				alert_type = -1;
		}
	}
}
