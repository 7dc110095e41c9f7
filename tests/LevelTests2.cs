// Levels played through the game's code: speed-up pads, portals, cars/barriers/banks, tutorials, the solution
// recorder, the level editor, swipe jump, sounds and texture effects.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using static Pieces;

/// <summary>
/// Plays levels that use the remaining pieces and effects through the game's own code, in the same
/// way as LevelTests. Each test builds a scene in a callback, drives it with taps, keys, drags and
/// time, and checks sounds, WorldUpdater counters, positions and drawn items. A refused tap is
/// shown by an extra "error" sound and an unchanged click count. Count tallies plays of a sound, so
/// the tests compare it with exact numbers. The recorder test writes to a solution file and deletes
/// it both before and after the run.
/// </summary>
public class LevelTests2
{
	/// <summary>
	/// Counts the Texture draws named flecha. The tutorial test reads this as the number of arrows
	/// on screen.
	/// </summary>
	static int Arrows => Engine.Drawn.Count(d => d.Kind == "Texture" && d.Texture == "flecha");

	[Fact]
	public void SpeedupPadSpeedsTheTrainOnItAndRefusesWithoutOne()
	{
		TrainMovement train = null;
		Game.Level(() =>
		{
			Row(0, -40, 0);
			Row(0, 20, 35);
			// The pad covers the rails at x 5, 10 and 15, which fill the gap between the two rows.
			Pad(10, 0, Rail(5, 0, 0, 0), Rail(10, 0, 0, 0), Rail(15, 0, 0, 0));
			train = Scenes.Locomotive("Train_locomotive_a", 30, 0, 270, 1);
			Scenes.LevelCamera(10, 0, 0);
		});
		// The first tap comes before the train is on the pad. It plays one error sound and counts
		// no click.
		Tap(new Vector3(10, 0, 3));
		Assert.Equal(1, Count("error"));
		Assert.Equal(0, WorldUpdater.num_clicks);
		Until(() => train.transform.position.x < 17, 15);
		Tap(new Vector3(10, 0, 3));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.Equal(1, Count("click"));
		// On the pad the speed goes above twice the train's maxSpeed.
		Until(() => train.vel_act > 2 * train.maxSpeed, 2);
		Until(() => train.transform.position.x < 0, 1);	// off the pad: back to its own speed, still on the rails
		Assert.Equal(train.maxSpeed, train.vel_act);
		Assert.Equal(0, train.descarrilado);
		NoExceptions();
	}

	[Fact]
	public void TrainEnteringAPortalComesOutOfItsTwin()
	{
		TrainMovement train = null;
		Game.Level(() =>
		{
			Row(0, 10, 35);
			Row(30, -40, 15);
			// Both portals face 180 and are linked to each other. One stands on row z 0 and the
			// other on row z 30.
			Portal a = Portal(12, 0, 180), b = Portal(12, 30, 180);
			a.remote_portal = b;
			b.remote_portal = a;
			train = Scenes.Locomotive("Train_locomotive_a", 30, 0, 270, 1);
			Scenes.LevelCamera(0, 15, 0);
		});
		Until(() => train.transform.position.z > 25, 15);
		Vector3 p = train.transform.position;
		// The jump happens where the train reaches the portal at x 12, within 2 units.
		Assert.InRange(p.x, 10, 14);
		Run(2);
		Assert.Equal(0, train.descarrilado);
		Assert.Equal(30, train.transform.position.z, 1);
		// Two seconds after the jump the train has gone on towards -x along row z 30, more than 4
		// units past the point where it came out.
		Assert.True(train.transform.position.x < p.x - 4, "goes on from the twin: " + train.transform.position);
		NoExceptions();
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
			// down a column, round a curve into the row, along it past the barrier, round a curve down another column
			Road_01[] roads = new[] { -17.5f, -7.5f, 2.5f, 12.5f }.Select(x => Road(x, 22.5f, 0)).ToArray();
			RoadCurve(27.5f, 22.5f, 0);
			RoadCurve(-32.5f, 22.5f, 180);
			foreach (float z in new[] { 37.5f, 47.5f }) Road(27.5f, z, 90);
			Road(-32.5f, 7.5f, 90);
			// The barrier starts closed and guards roads[2], the road piece at x 2.5.
			barrier = Barrier(2.5f, 27.5f, true, roads[2]);
			// Both cars head down the x 27.5 column. b starts 7 units behind a, and they enter the
			// row through the curve.
			a = Car(27.5f, 36, 180);
			b = Car(27.5f, 43, 180);
			Row(-20, -40, 0);
			Row(-20, 20, 35);
			bank = Bank(10, -20, 250);
			train = Scenes.Locomotive("Train_locomotive_a", 30, -20, 270, 1);
			Scenes.LevelCamera(0, 0, 0).camera.scale = 10;
		});
		int coins = LevelSelection.coins_manager.GetPoints();
		// The tap lands 5 units in +z from the bank's position. The first tap comes before the
		// train reaches it.
		Tap(bank.transform.position + new Vector3(0, 0, 5));	// no train on its rails
		Assert.Equal(1, Count("error"));
		Assert.Equal(coins, LevelSelection.coins_manager.GetPoints());
		Until(() => train.transform.position.x < 14, 5);
		Tap(bank.transform.position + new Vector3(0, 0, 5));
		Assert.Equal(coins + 250, LevelSelection.coins_manager.GetPoints());
		Assert.Equal(1, Count("Rail banco"));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Tap(bank.transform.position + new Vector3(0, 0, 5));	// it pays once
		Assert.Equal(coins + 250, LevelSelection.coins_manager.GetPoints());
		Assert.Equal(2, Count("error"));
		// a waits before the closed barrier at x 2.5 to 10. b stops 4 to 6 units behind a.
		Until(() => a.vel_act == 0 && b.vel_act == 0 && a.transform.position.x < 10, 15);
		Assert.InRange(a.transform.position.x, 2.5f, 10);
		Assert.InRange(b.transform.position.x - a.transform.position.x, 4, 6);
		float ax = a.transform.position.x, bx = b.transform.position.x;
		Tap(barrier.transform.position);	// open: both drive on
		Run(1.5f);
		Assert.True(a.transform.position.x < ax - 1 && b.transform.position.x < bx - 1, "both drive on");
		Tap(barrier.transform.position);	// closed again: the car on its road stops there
		Until(() => a.vel_act == 0, 1);
		Assert.InRange(a.transform.position.x, 0, ax - 1);
		// Three clicks have been counted: the bank payment, opening the barrier and closing it
		// again. The refused bank tap does not count.
		Assert.Equal(3, WorldUpdater.num_clicks);
		Tap(barrier.transform.position);
		// Once the barrier is open again, a turns at x -32.5 and goes down that column.
		Until(() => a.transform.position.z < 10, 15);
		Assert.Equal(-32.5f, a.transform.position.x, 1);
		Assert.Equal(0, a.descarrilado + b.descarrilado);
		NoExceptions();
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
		// No arrow shows at first. At 1.2 s one arrow and the switch text are shown.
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
		// Any tap clears the station text. Its arrow stays for 4 s before it goes.
		Assert.Equal(1, Arrows);	// the alert's arrow stays its 4 s
		Run(4);
		Assert.Equal(0, Arrows);
		NoExceptions();
	}

	[Fact]
	public void RecordedClicksAreWrittenWithSAndReplayedWithP()
	{
		string file = Path.Combine(Engine.ResourcesRoot, "SolutionsXML", "test_level.xml");
		// The file is deleted before the run so a file from an earlier run can't pass the read or
		// the replay.
		if (File.Exists(file)) File.Delete(file);
		try
		{
			Game.Level(Scenes.Level);
			Run(1);
			Tap(new Vector3(2.5f, 0, 2.5f));
			Engine.Key(KeyCode.S);
			// One frame lets the S key write the file before it is read.
			Engine.Frame();
			string xml = File.ReadAllText(file);
			// The recorded time starts with "1." because the tap came after Run(1).
			Assert.Contains("<Click name=\"Railway_bifurc\" pos3D_x=\"2.5\" pos3D_y=\"0\" pos3D_z=\"2.5\" time=\"1.", xml);
			Application.LoadLevel("test_level");	// the level again, now with a saved solution
			Engine.Frame();
			// P replays the saved click in the reloaded level. The train reaches its station, and
			// the replay counts as one click.
			Engine.Key(KeyCode.P);
			Until(() => WorldUpdater.finished, 20);
			Assert.Equal(2, WorldUpdater.state);	// won: the replayed click sent the train to its station
			Assert.Equal(1, WorldUpdater.num_clicks);
		}
		finally { if (File.Exists(file)) File.Delete(file); }
		NoExceptions();
	}

	[Fact]
	public void EditorAddsPiecesPicksMovesThemOnTheGridAndTurnsThem()
	{
		Game.Start("level_editor", () => Engine.RegisterScene("level_editor", EditorScene));
		// The "flecha" button adds a 1x1 rail piece at the origin.
		Game.Click("flecha");
		GameObject piece = GameObject.Find("Railway_1x1(Clone)");
		Assert.Equal(new Vector3(0, 0.3421212f, 0), piece.transform.position);
		Assert.DoesNotContain(Engine.Drawn, d => d.Text == "left");
		Tap(piece.transform.position);
		Press("left");
		Press("up");
		Press("up");
		// One left and two ups move the piece from the origin to (5, -10): left adds 5 to x, and
		// each up takes 5 from z.
		Assert.Equal(new Vector3(5, 0.3421212f, -10), piece.transform.position);
		Assert.Equal(piece.transform.position, GameObject.Find("highlight").transform.position);
		Press("rotate+");
		// rotate+ turns the piece's right axis onto -z. Two rotate- presses then turn it to +z.
		Assert.True(Vector3.Distance((piece.transform.rotation * Vector3.right), new Vector3(0, 0, -1)) < 1e-3f, "turned 90: " + piece.transform.rotation.eulerAngles);
		Press("rotate-");
		Press("rotate-");
		Assert.True(Vector3.Distance((piece.transform.rotation * Vector3.right), new Vector3(0, 0, 1)) < 1e-3f, "turned back and -90: " + piece.transform.rotation.eulerAngles);
		NoExceptions();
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
			high = Scenes.Highlight(Scenes.Child(null, "Trainstation", Vector3.zero));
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
		// The drag from (600, 400) to (610, 300) is mostly vertical, so z does not change. The
		// drag to (700, 390) is mostly sideways.
		Assert.Equal(z, train.transform.position.z);
		Engine.Drag(600, 400, 700, 390);
		Engine.Run(0.06f);
		Assert.Equal(z + 3, train.transform.position.z, 2);
		Until(() => Count("pito") == 2, 5);	// the imminent-collision trigger hears the train's audio box
		Assert.Equal(0, train.descarrilado);
		// textures: the loop steps every 0.5 s, the UV offset scrolls, the indicator flips, the highlight blinks
		Texture t0 = loop.material.mainTexture;
		float u0 = uv.material.GetTextureOffset("_MainTex").x;
		// Over 26 frames the indicator shows exactly two textures. The UV check implies 0.02 s per
		// frame: 26 × 0.02 = 0.52 s, and at USpeed 0.5 that gives the 0.26 offset. This is longer
		// than the loop's 0.5 s step.
		int shown = Enumerable.Range(0, 26).Select(i => { Engine.Frame(); return ind.material.mainTexture; }).Distinct().Count();
		Assert.Equal(2, shown);
		Assert.NotEqual(t0, loop.material.mainTexture);
		Assert.Equal(u0 + 0.26f, uv.material.GetTextureOffset("_MainTex").x, 2);
		high.blink();
		// After blink, 25 frames show exactly two tint colours.
		var tints = Enumerable.Range(0, 25).Select(i => { Engine.Frame(); return high.renderer.material.GetColor("_TintColor"); }).Distinct().Count();
		Assert.Equal(2, tints);
		NoExceptions();
	}

	static Texture2D Tex(string path) => (Texture2D)Resources.Load(path);

	/// <summary>
	/// Makes an object at (-30, 0, -20) with a Renderer and a star texture. The script T is added
	/// last, so it lands on an object that already has its renderer and starting texture.
	/// </summary>
	static Renderer Textured<T>(out T script) where T : MonoBehaviour
	{
		GameObject g = Scenes.Child(null, typeof(T).Name, new Vector3(-30, 0, -20));
		Renderer r = g.AddComponent<Renderer>();
		r.material.mainTexture = Tex("Buttons/star");
		script = g.AddComponent<T>();
		return r;
	}
}
