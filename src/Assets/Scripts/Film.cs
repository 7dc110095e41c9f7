/*
 * Plays a timed cutscene: a background image with three subtitle lines that fade in and out, ended
 * by a click or by time. Start applies the saved audio setting and sets the start time. OnGUI
 * drives every fade from the seconds elapsed and calls finalizar at the end. finalizar loads a
 * level once, choosing the next level when es_final is set.
 */
using UnityEngine;

[System.Serializable]
public class Film : MonoBehaviour {

	public Texture background;

	public string frase1;

	public string frase2;

	public string frase3;

	public bool es_final = false;

	private Rect rect_full;

	private Rect rect_image;

	private Rect rect_shadow;

	private float time_start;

	private bool enviado = false;

	public Film() {
	}

	public virtual void Start() {
		LocaleManager.loadCurrentLocale();
		int GameAudio = PlayerPrefs.GetInt("GameAudio", 1);
		if (GameAudio == 0) {
			AudioListener.volume = 0;
			AudioListener.pause = true;
		} else {
			AudioListener.volume = 1f;
			AudioListener.pause = false;
		}
		enviado = false;
		float ancho_disponible = Screen.width;
		float alto = ((ancho_disponible * background.height) / background.width);
		float margen_izq = ((Screen.height - alto) / 2);
		rect_image = MainMenu.GetRealRect(0, 0, 1280, 720);
		rect_full = new Rect(0, 0, Screen.width, Screen.height);
		// The half-second offset keeps the screen fully transparent briefly before the two-second
		// fade-in.
		time_start = Time.realtimeSinceStartup + 0.5f;
		rect_shadow = new Rect(0, Screen.height * 0.65f, Screen.width, Screen.height * 0.3f);
	}

	public virtual void Update() {
		if (Input.GetMouseButtonUp(0)) finalizar();
	}

	public virtual void OnGUI() {
		// Timeline in seconds: 0 to 2 fades in, 2 to 21 is opaque, 21 to 23 fades both image and
		// audio volume out, and past 23 the film ends.
		float dif = Time.realtimeSinceStartup - time_start;
		if (dif < 0) {
			GUI.color = new Color(1, 1, 1, 0);
		} else if (dif < 2) {
			GUI.color = new Color(1, 1, 1, (dif / 2));
		} else if (dif > 23) {
			finalizar();
			return;
		} else if (dif > 21) {
			GUI.color = new Color(1, 1, 1, ((23 - dif) / 2));
			audio.volume = (23 - dif) / 2;
		} else GUI.color = new Color(1, 1, 1, 1);
		GUI.DrawTexture(rect_image, background);
		showSubtitles(dif, 2, 8, frase1);
		showSubtitles(dif, 8, 14, frase2);
		showSubtitles(dif, 14, 20, frase3);
	}

	public virtual void showSubtitles(float dif, float start, float end, string text) {
		// Each line fades in and out over one second at its edges; for example, dif 7.5 in the 2
		// to 8 window gives alpha 8 - 7.5 = 0.5.
		if (dif > start && dif < end) {
			if (dif < start + 1) GUI.color = new Color(1, 1, 1, (dif - start)); else if (dif > end - 1) GUI.color = new Color(1, 1, 1, (end - dif)); else GUI.color = new Color(1, 1, 1, 1);
			float alpha = GUI.color.a;
			Color shadowColor = GUI.color;
			shadowColor.r = 0;
			shadowColor.g = 0;
			shadowColor.b = 0;
			// The shadow strip reuses the background texture tinted black at 60% of the subtitle's
			// alpha so it fades together with the text.
			shadowColor.a = shadowColor.a * 0.6f;
			GUI.color = shadowColor;
			GUI.DrawTexture(rect_shadow, background);
			GUI.color = new Color(1, 1, 1, alpha);
			MainMenu.showLabel(Screen.width * 0.1f, Screen.height * 0.68f, Screen.width * 0.8f, Screen.height * 0.24f, 70, LocaleManager.getLiteral(text));
		}
	}

	public virtual void finalizar() {
		// OnGUI calls this on every frame after 23 seconds, and a click may also call it; the flag
		// ensures a level is loaded only once.
		if (enviado) return;
		enviado = true;
		if (es_final) MainMenu.loadNextLevel(); else MainMenu.loadLevel();
	}
}
