// The host's part of the game: the scenes that the real host (Unity) would load from scene files,
// built here by code and registered by name with the engine stand-in.
using UnityEngine;

public static partial class Scenes
{
	// registers a builder for every scene name the game loads
	public static void Register()
	{
		// The name the menu is reloaded by: WorldUpdater.GoBack loads "intro_level".
		Engine.RegisterScene("intro_level", Menu);
		for (int w = 0; w < LevelSelection.LevelPath.Length; w++)
		{
			// Each world gets an intro and a final film. After a world's last level,
			// WorldUpdater's next button loads LevelPath[world] + "final".
			Engine.RegisterScene(LevelSelection.LevelPath[w] + "intro", () => Film(false));
			Engine.RegisterScene(LevelSelection.LevelPath[w] + "final", () => Film(true));
		}
		// Levels share the Level builder under "*", registered after the named scenes.
		Engine.RegisterScene("*", Level);
	}

	// the menu scene: the camera holds the menu scripts, another object the shop
	public static void Menu()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		AudioSource music = cam.AddComponent<AudioSource>();
		music.clip = (AudioClip)Resources.Load("Audio/music");
		music.loop = true;
		cam.AddComponent<MainMenu>();
		cam.AddComponent<DailyRewards>();
		// Creates the shop object in the menu scene; the returned component is not needed here.
		Payments();
	}

	public static InAppPayments Payments()
	{
		GameObject shop = new GameObject("InAppPayments");
		InAppPayments pay = shop.AddComponent<InAppPayments>();
		pay.MainBackground = (Texture)Resources.Load("Textures/future_01");
		return pay;
	}

	// an intro (or final) film: one picture and its subtitles
	public static void Film(bool final)
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		Film film = cam.AddComponent<Film>();
		film.background = (Texture)Resources.Load(final ? "Films/final" : "Films/intro");
		// es_final decides where Film.finalizar goes: the next level for a final film,
		// MainMenu.loadLevel for an intro.
		film.es_final = final;
		// These are locale keys, not text; Film.showSubtitles passes each through
		// LocaleManager.getLiteral.
		film.frase1 = final ? "FILM_FINAL_1" : "MYTIPS";
		film.frase2 = final ? "FILM_FINAL_2" : "TIPS_WORDS0";
		film.frase3 = final ? "FILM_FINAL_3" : "TIPS_WORDS3";
	}
}
