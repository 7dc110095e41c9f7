// Jobs 20-26 played through the game's code: speed-up pads, portals, cars/barriers/banks, tutorials, the solution
// recorder, the level editor, swipe jump, sounds and texture effects. Pieces neither example/Level.cs nor
// tests/LevelPieces.cs builds are at the bottom, laid out as a scene file holds them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Pieces;
using static Pieces2;

public class LevelTests2
{
	static void Until(Func<bool> done, float max = 15)
	{
		for (int i = 0; i < max / Engine.FrameTime && !done(); i++) Engine.Frame();
		Assert.True(done(), "not reached in " + max + " s; log:\n" + string.Join("\n", Engine.Log));
	}

	// no script threw
	static void Clean() => Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));

	static int Count(string sound) => Engine.Played.Count(p => p == sound);
	static int Arrows => Engine.Drawn.Count(d => d.Kind == "Texture" && d.Texture == "flecha");
	static void Row(float z, float from, float to) { for (float x = from; x <= to; x += 5) Scenes.Rail(x, z, 0, false, 0); }

	[Fact]
	public void SpeedupPadSpeedsTheTrainOnItAndRefusesWithoutOne()
	{
		TrainMovement train = null;
		Game.Level(() =>
		{
			Row(0, -40, 0);
			Row(0, 20, 35);
			Pad(10, 0, Scenes.Rail(5, 0, 0, false, 0), Scenes.Rail(10, 0, 0, false, 0), Scenes.Rail(15, 0, 0, false, 0));
			train = Scenes.Locomotive("Train_locomotive_a", 30, 0, 270, 1);
			Scenes.LevelCamera(10, 0, 0);
		});
		Tap(new Vector3(10, 0, 3));
		Assert.Equal(1, Count("error"));
		Assert.Equal(0, WorldUpdater.num_clicks);
		Until(() => train.transform.position.x < 17);
		Tap(new Vector3(10, 0, 3));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.Equal(1, Count("click"));
		Until(() => train.vel_act > 2 * train.maxSpeed, 2);
		Until(() => train.transform.position.x < 0, 1);	// off the pad: back to its own speed, still on the rails
		Assert.Equal(train.maxSpeed, train.vel_act);
		Assert.Equal(0, train.descarrilado);
		Clean();
	}

	[Fact]
	public void TrainEnteringAPortalComesOutOfItsTwin()
	{
		TrainMovement train = null;
		Game.Level(() =>
		{
			Row(0, 10, 35);
			Row(30, -40, 15);
			Portal a = Portal(12, 0, 180), b = Portal(12, 30, 180);
			a.remote_portal = b;
			b.remote_portal = a;
			train = Scenes.Locomotive("Train_locomotive_a", 30, 0, 270, 1);
			Scenes.LevelCamera(0, 15, 0);
		});
		Until(() => train.transform.position.z > 25);
		Vector3 p = train.transform.position;
		Assert.InRange(p.x, 10, 14);
		Run(2);
		Assert.Equal(0, train.descarrilado);
		Assert.Equal(30, train.transform.position.z, 1);
		Assert.True(train.transform.position.x < p.x - 4, "goes on from the twin: " + train.transform.position);
		Clean();
	}

	[Fact]
	public void CarsStopAtClosedBarriersAndBehindCarsAndABankPaysWithATrainOnIt()
	{
		CarMovement a = null, b = null;
		Barrier barrier = null;
		Bank bank = null;
		TrainMovement train = null;
		Game.Level(() =>
		{
			Road_01[] roads = new[] { -17.5f, -7.5f, 2.5f, 12.5f, 22.5f, 32.5f }.Select(x => Road(x, 22.5f, 0)).ToArray();
			barrier = Barrier(2.5f, 27.5f, true, roads[2]);
			a = Car(26, 22.5f, 270);
			b = Car(33, 22.5f, 270);
			Row(-20, -40, 0);
			Row(-20, 20, 35);
			bank = Bank(10, -20, 250);
			train = Scenes.Locomotive("Train_locomotive_a", 30, -20, 270, 1);
			Scenes.LevelCamera(0, 0, 0).camera.scale = 10;
		});
		int coins = LevelSelection.coins_manager.GetPoints();
		Tap(bank.transform.position + new Vector3(0, 0, 5));	// no train on its rails
		Assert.Equal(1, Count("error"));
		Until(() => a.vel_act == 0 && b.vel_act == 0 && a.transform.position.x < 10, 10);
		Assert.InRange(a.transform.position.x, 2.5f, 10);
		Assert.InRange(b.transform.position.x - a.transform.position.x, 4, 6);
		Assert.Equal(coins, LevelSelection.coins_manager.GetPoints());
		Until(() => train.transform.position.x < 14, 5);
		Tap(bank.transform.position + new Vector3(0, 0, 5));
		Assert.Equal(coins + 250, LevelSelection.coins_manager.GetPoints());
		Assert.Equal(1, Count("Rail banco"));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Tap(bank.transform.position + new Vector3(0, 0, 5));	// it pays once
		Assert.Equal(coins + 250, LevelSelection.coins_manager.GetPoints());
		Assert.Equal(2, Count("error"));
		float ax = a.transform.position.x, bx = b.transform.position.x;
		Tap(barrier.transform.position);	// open: both drive on
		Run(1.5f);
		Assert.True(a.transform.position.x < ax - 1 && b.transform.position.x < bx - 1, "both drive on");
		Tap(barrier.transform.position);	// closed again: the car on its road stops there
		Until(() => a.vel_act == 0, 1);
		Assert.InRange(a.transform.position.x, 0, ax - 1);
		Assert.Equal(3, WorldUpdater.num_clicks);
		Assert.Equal(0, a.descarrilado + b.descarrilado);
		Clean();
	}

	[Fact]
	public void TutorialArrowsAndTextsShowAfterTheirDelayAndGoOnTheFirstClick()
	{
		Game.Level(() =>
		{
			Scenes.Level();
			((BifurcClicker)UnityEngine.Object.FindObjectOfType(typeof(BifurcClicker))).showFlecha = true;
			Tutorial(2, "TUTORIAL_STATION");
		});
		Assert.Equal(0, Arrows);
		Run(1.2f);
		Assert.Equal(1, Arrows);
		Assert.True(Game.Shows("Click the switch"));
		Tap(new Vector3(2.5f, 0, 2.5f));
		Assert.Equal(0, Arrows);
		Assert.False(Game.Shows("Click the switch"));
		Run(1);
		Assert.Equal(1, Arrows);
		Assert.True(Game.Shows("Click the station"));
		Tap(new Vector3(30, 0, 20));	// anywhere
		Assert.False(Game.Shows("Click the station"));
		Assert.Equal(1, Arrows);	// the alert's arrow stays its 4 s
		Run(4);
		Assert.Equal(0, Arrows);
		Clean();
	}

	[Fact]
	public void RecordedClicksAreWrittenWithSAndReplayedWithP()
	{
		string file = Path.Combine(Engine.ResourcesRoot, "SolutionsXML", "test_level.xml");
		if (File.Exists(file)) File.Delete(file);
		try
		{
			Game.Level(Scenes.Level);
			Run(1);
			Tap(new Vector3(2.5f, 0, 2.5f));
			Engine.Key(KeyCode.S);
			Engine.Frame();
			string xml = File.ReadAllText(file);
			Assert.Contains("<Click name=\"Railway_bifurc\" pos3D_x=\"2.5\" pos3D_y=\"0\" pos3D_z=\"2.5\" time=\"1.", xml);
			Application.LoadLevel("test_level");	// the level again, now with a saved solution
			Engine.Frame();
			Engine.Key(KeyCode.P);
			Until(() => WorldUpdater.finished, 20);
			Assert.Equal(2, WorldUpdater.state);	// won: the replayed click sent the train to its station
			Assert.Equal(1, WorldUpdater.num_clicks);
		}
		finally { if (File.Exists(file)) File.Delete(file); }
		Clean();
	}

	[Fact]
	public void EditorAddsPiecesPicksMovesThemOnTheGridAndTurnsThem()
	{
		Game.Start("level_editor", () => Engine.RegisterScene("level_editor", EditorScene));
		Game.Click("flecha");
		GameObject piece = GameObject.Find("Railway_1x1(Clone)");
		Assert.Equal(new Vector3(0, 0.3421212f, 0), piece.transform.position);
		Assert.DoesNotContain(Engine.Drawn, d => d.Text == "left");
		Tap(piece.transform.position);
		Press("left");
		Press("up");
		Press("up");
		Assert.Equal(new Vector3(5, 0.3421212f, -10), piece.transform.position);
		Assert.Equal(piece.transform.position, GameObject.Find("highlight").transform.position);
		Press("rotate+");
		Assert.True(Vector3.Distance((piece.transform.rotation * Vector3.right), new Vector3(0, 0, -1)) < 1e-3f, "turned 90: " + piece.transform.rotation.eulerAngles);
		Press("rotate-");
		Press("rotate-");
		Assert.True(Vector3.Distance((piece.transform.rotation * Vector3.right), new Vector3(0, 0, 1)) < 1e-3f, "turned back and -90: " + piece.transform.rotation.eulerAngles);
		Clean();
	}

	[Fact]
	public void SwipeJumpSoundsAndTextureEffects()
	{
		TrainMovement train = null;
		Renderer loop = null, uv = null, ind = null;
		HighlightPlane high = null;
		Game.Level(() =>
		{
			Row(0, -40, 35);
			train = Scenes.Locomotive("Train_locomotive_a", 30, 0, 270, 1);
			train.gameObject.AddComponent<TrainJump>();
			Trigger("TrainAudios", train.transform.position, train.gameObject);
			GameObject horn = Trigger("horn", new Vector3(15, 0, 0));
			horn.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Audio/pito");
			horn.AddComponent<PlayAudioOnTrain>();
			Trigger("inminent", new Vector3(5, 0, 0)).AddComponent<InminentCollision>();
			loop = Textured<TextureLoop>(out var tl);
			tl.textures = new[] { Tex("Buttons/star"), Tex("Buttons/next") };
			uv = Textured<UVAnimation>(out var anim);
			anim.USpeed = 0.5f;
			anim.typeTextureNames = new[] { "_MainTex" };
			ind = Textured<Speedup_indicator>(out var si);
			si.textures = new Texture[] { Tex("Buttons/star"), Tex("Buttons/next") };
			high = Plane(Obj("Trainstation", Vector3.zero));
			Scenes.LevelCamera(10, 0, 0);
		});
		// sounds: the start, then the horn when the locomotive reaches its trigger
		Until(() => Count("tren arranca nuevo fade out") == 1, 2);
		Assert.Equal(0, Count("pito"));
		Until(() => Count("pito") == 1, 10);
		Assert.InRange(train.transform.position.x, 15, 19);
		// a swipe up is not sideways; a swipe right shifts the train (heading -x) 3 units towards +z
		float z = train.transform.position.z;
		Engine.Drag(600, 400, 610, 300);
		Engine.Run(0.06f);
		Assert.Equal(z, train.transform.position.z);
		Engine.Drag(600, 400, 700, 390);
		Engine.Run(0.06f);
		Assert.Equal(z + 3, train.transform.position.z, 2);
		Until(() => Count("pito") == 2, 5);	// the imminent-collision trigger hears the train's audio box
		Assert.Equal(0, train.descarrilado);
		// textures: the loop steps every 0.5 s, the UV offset scrolls, the indicator flips, the highlight blinks
		Texture t0 = loop.material.mainTexture;
		float u0 = uv.material.GetTextureOffset("_MainTex").x;
		int shown = Enumerable.Range(0, 26).Select(i => { Engine.Frame(); return ind.material.mainTexture; }).Distinct().Count();
		Assert.Equal(2, shown);
		Assert.NotEqual(t0, loop.material.mainTexture);
		Assert.Equal(u0 + 0.26f, uv.material.GetTextureOffset("_MainTex").x, 2);
		high.blink();
		var tints = Enumerable.Range(0, 25).Select(i => { Engine.Frame(); return high.renderer.material.GetColor("_TintColor"); }).Distinct().Count();
		Assert.Equal(2, tints);
		Clean();
	}

	static void Press(string text)
	{
		Drawn b = Engine.Drawn.FirstOrDefault(d => d.Kind == "Button" && d.Text == text);
		Assert.True(b != null, "no button " + text);
		Engine.Click(b.Rect.x + b.Rect.width / 2, b.Rect.y + b.Rect.height / 2);
		Engine.Frame();
	}

	static Texture2D Tex(string path) => (Texture2D)Resources.Load(path);

	static Renderer Textured<T>(out T script) where T : MonoBehaviour
	{
		GameObject g = Obj(typeof(T).Name, new Vector3(-30, 0, -20));
		Renderer r = g.AddComponent<Renderer>();
		r.material.mainTexture = Tex("Buttons/star");
		script = g.AddComponent<T>();
		return r;
	}

	static void Run(float s) => Engine.Run(s);
}

// pieces for jobs 20-26
public static class Pieces2
{
	public static GameObject Obj(string name, Vector3 pos, GameObject parent = null, string tag = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = pos;
		if (tag != null) g.tag = tag;
		return g;
	}

	public static HighlightPlane Plane(GameObject parent)
	{
		GameObject p = Obj("hilight_plane", parent.transform.position, parent);
		p.AddComponent<Renderer>();
		HighlightPlane h = p.AddComponent<HighlightPlane>();
		h.click_clip = (AudioClip)Resources.Load("Audio/click");
		return h;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	public static GameObject Trigger(string name, Vector3 pos, GameObject parent = null)
	{
		GameObject g = Obj(name, pos, parent);
		Box(g, Vector3.zero, new Vector3(1, 10, 1), true);
		return g;
	}

	// a speed-up pad over three cells along x centred on (x, z), accelerating on its rails
	public static Speedup Pad(float x, float z, params Railway_1x1[] vias)
	{
		GameObject g = Obj("Speedup", new Vector3(x, 0, z));
		Box(g, new Vector3(0, 4, 0), new Vector3(15, 8, 8), true);
		Speedup s = g.AddComponent<Speedup>();
		s.vias = vias;
		s.high = Plane(g);
		return s;
	}

	public static Portal Portal(float x, float z, float angleY)
	{
		GameObject g = Obj("Portal", new Vector3(x, 0, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		Box(g, new Vector3(0, 4, 0), new Vector3(1, 8, 4), true);
		return g.AddComponent<Portal>();
	}

	// a straight road of 2 x 2 cells centred on (x, z): its centre line lies on a cell boundary
	public static Road_01 Road(float x, float z, float angleY)
	{
		GameObject g = Obj("Road_01", new Vector3(x, 0, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Road_01>();
	}

	// a car built as a locomotive (standing up, local -y ahead), its bumper 3 units ahead
	public static CarMovement Car(float x, float z, float angleY)
	{
		Vector3 pos = new Vector3(x, 4.4f, z);
		GameObject g = Obj("Car", pos, null, "car");
		g.transform.rotation = Quaternion.Euler(0, angleY, 0) * Quaternion.Euler(270, 0, 0);
		g.AddComponent<AudioSource>();
		g.AddComponent<Renderer>();
		Box(g, Vector3.zero, new Vector3(2, 4, 2), false);
		CarMovement car = g.AddComponent<CarMovement>();
		g.rigidbody.useGravity = false;
		car.maxSpeed = 4;
		for (int i = 0; i < 2; i++)
		{
			GameObject w = Obj(i == 0 ? "TrainPointDel" : "TrainPointTras", pos, g, "trainpoint");
			w.transform.localPosition = new Vector3(0, i == 0 ? -1.5f : 1.5f, 0);
			w.AddComponent<CarWheelsMove>().tipo_rueda = i;
		}
		GameObject bumper = Obj("parachoques", pos, g);
		bumper.transform.localPosition = new Vector3(0, -3, 0);
		Box(bumper, Vector3.zero, Vector3.one * 1.5f, true);
		bumper.AddComponent<Parachoques>();
		foreach (string n in new[] { "contact_shadow", "flag", "explosion", "fum", "explode_plane", "fireworks" }) Obj(n, pos, g);
		Obj("burned_floor", new Vector3(x, 0, z), g);
		return car;
	}

	public static Barrier Barrier(float x, float z, bool closed, params Road_01[] roads)
	{
		GameObject g = Obj("Barrier", new Vector3(x, 0, z));
		Box(g, Vector3.zero, new Vector3(4, 2, 4), false);
		Plane(g);
		Barrier b = g.AddComponent<Barrier>();
		b.vias = roads;
		b.cerrada = closed;
		return b;
	}

	// a bank on three rails along x centred on (x, z); its building (the clickable box) beside them at z + 5
	public static Bank Bank(float x, float z, int coins)
	{
		GameObject g = Obj("Bank", new Vector3(x, 0, z));
		Box(g, new Vector3(0, 1, 5), new Vector3(15, 2, 5), false);
		for (int i = -1; i <= 1; i++) Rail(x + 5 * i, 0, z, 0, false, 0, g);
		Plane(g);
		Obj("CoinsAnim", g.transform.position, g).AddComponent<CoinsAnim>();
		Bank b = g.AddComponent<Bank>();
		b.coins = coins;
		return b;
	}

	// a tutorial alert: an arrow in the screen's middle and its text, after delay seconds
	public static TutorialFlechaAlerta Tutorial(int delay, string text)
	{
		GameObject g = Obj("Tutorial", Vector3.zero);
		g.AddComponent<Tutorial>();
		g.AddComponent<PictureTeacher>();
		TutorialFlechaAlerta t = g.AddComponent<TutorialFlechaAlerta>();
		t.showFlecha = true;
		t.delayFlecha = delay;
		t.flecha_tex = (Texture)Resources.Load("Textures/flecha");
		t.position_x = t.position_y = 0.5f;
		t.flecha_anchor = TextAnchor.LowerCenter;
		t.alert_text = text;
		return t;
	}

	// the editor's scene: its camera, a rail prefab (kept aside) with its button, the highlight
	public static void EditorScene()
	{
		GameObject cam = Obj("Main Camera", new Vector3(0, 60, 0), null, "MainCamera");
		cam.AddComponent<Camera>().scale = 20;
		Editor ed = cam.AddComponent<Editor>();
		GameObject rail = Obj("Railway_1x1", new Vector3(500, 0, 500), null, "via");
		rail.transform.rotation = Quaternion.Euler(270, 0, 0);
		Box(rail, Vector3.zero, new Vector3(5, 5, 0.5f), false);
		rail.AddComponent<Railway_1x1>();
		rail.AddComponent<ViaChecker>();
		ed.vias = new[] { rail };
		ed.vias_tex = new[] { (Texture)Resources.Load("Textures/flecha") };
		ed.decoration = new GameObject[0];
		ed.trains = new GameObject[0];
		ed.highlight = Obj("highlight", Vector3.zero);
	}
}
