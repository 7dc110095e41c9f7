// Levels played through the game's own code (trains, rails, clickables, WorldUpdater) on laid-out scenes.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using static Pieces;

/// <summary>
/// Plays small laid-out levels through the game's own components and checks the outcome on train
/// fields, WorldUpdater's static counters and state, played sounds and shown texts. Each test
/// builds its scene inside the Game.Level callback and keeps the pieces it needs in locals. It then
/// advances time with Game.Run, or polls with Until, before asserting. Several tests load further
/// levels in the same method, so each later check reads counters and objects from the newest level.
/// Result texts are checked about 2.1 s after WorldUpdater.finished: the win waits 1.1 s, then 1 s.
/// </summary>
public class LevelTests
{
	// rails along row 0 from x -5 to 30 but on the cells skipped (where the test lays its pieces), a station of
	// stationColor (none: 0) at x 0, a locomotive of colour 1 at x 25 heading to -x; the camera above x 10
	static TrainMovement Line(int stationColor, int tnt = 0, params float[] skip)
	{
		Row(0, -5, 30, 0, stationColor, skip);
		Scenes.LevelCamera(10, 5, tnt);
		return Scenes.Locomotive("Train_locomotive_mod", 25, 0, 270, 1);
	}

	/// <summary>
	/// Transform.Find returns null for a missing child, so a renamed child throws here instead of
	/// reading as inactive.
	/// </summary>
	static bool Active(Component c, string child) => c.transform.Find(child).gameObject.activeSelf;

	[Fact]
	public void TrainsRunOnStraightCurveCrossingAndRampAndStopAtStationsWheelOffOrSharpTurnDerails()
	{
		TrainMovement loco = null, wagon = null, off = null, sharp = null;
		Game.Level(() =>
		{
			Row(0, 10, 50);
			Curve(2.5f, 2.5f, 0);	// from row 0 up column 0
			Rail(0, 0, 10, 90);
			Cross(0, 15);
			Rail(0, 0, 20, 90);
			Ramp(0, 11, 45, 90);	// up one level from z 22.5 to z 47.5
			Rail(0, 11, 50, 90);
			Rail(0, 11, 55, 90, true, 1);
			Rail(0, 11, 60, 90);
			loco = Scenes.Locomotive("Train_locomotive_mod", 40, 0, 270, 1);
			wagon = Wagon(46, 0, 270, 1);
			Scenes.LevelCamera(15, 25, 0);
		});
		// After 3 s the locomotive has reached speed 4. The wagon started 6 units behind it at x
		// 46, and it keeps that gap to one decimal place while both run towards -x.
		Game.Run(3);
		Assert.Equal(4, loco.vel_act);
		Assert.Equal(loco.transform.position.x + 6, wagon.transform.position.x, 1);
		Until(() => loco.finalizado);
		// One more second passes after finalizado before speed and position are checked.
		Game.Run(1);
		Assert.True(loco.finalizado_ok);
		Assert.Equal(0, loco.vel_act);
		// The Vec comparer allows 0.3 units. The wagon ends about 6.1 units behind along z (51.2
		// against 45.1), the same gap it kept on row 0.
		Assert.Equal(new Vector3(0, 15, 51.2f), loco.transform.position, new Vec(0.3f));	// up the ramp, on its station
		Assert.Equal(new Vector3(0, 15, 45.1f), wagon.transform.position, new Vec(0.3f));
		Assert.Equal(0, loco.descarrilado + wagon.descarrilado);
		Assert.Equal(2, WorldUpdater.state);	// won: the wagon is no locomotive
		Assert.True(Played("tren llega destino antes"));

		Game.Level(() =>
		{
			Row(0, 25, 45);	// ends at x 22.5
			Row(-15, 30, 45);
			Rail(25, 0, -15, 90);	// turned across the row
			off = Scenes.Locomotive("Train_locomotive_mod", 40, 0, 270, 1);
			sharp = Scenes.Locomotive("Train_locomotive_mod", 40, -15, 270, 2);
			Scenes.LevelCamera(30, -5, 0);
		});
		// off runs past the end of its row. sharp, on row -15, meets the rail at x 25 that is
		// turned 90 degrees across its path.
		Until(() => off.descarrilado == 1 && sharp.descarrilado == 1);
		Assert.InRange(off.transform.position.x, 24, 25);	// its front wheel just past x 22.5
		Assert.InRange(sharp.transform.position.x, 24, 25);	// its front wheel turned at x 27.5
		// Both trains in this second level are counted. The first level ended with no derailments.
		Assert.Equal(2, WorldUpdater.num_trenes_descarrilados);
		NoExceptions();
	}

	[Fact]
	public void WinSavesStarsAndOffersNextLoseShowsItsCauseRetryAndBack()
	{
		TrainMovement loco = null;
		// A station of colour 1 matches the locomotive's colour 1, so this run is the win case.
		Game.Level(() => loco = Line(1));
		Until(() => WorldUpdater.finished);
		Assert.True(loco.finalizado_ok);
		Assert.True(Active(loco, "flag"));
		Game.Run(1.1f);
		Assert.True(Active(loco, "fireworks"));
		Assert.True(Played("tren llega destino antes") && Played("petardos1"));
		Game.Run(1);
		Assert.True(Game.Shows("Level complete!"));
		Assert.Equal(3, Engine.Drawn.Count(d => d.Texture == "star"));
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_5"));
		Game.Click("next");
		Assert.Equal("level_modern_06", Application.loadedLevelName);
		Assert.Equal(6, MainMenu.currentLevel);
		// Only one TrainMovement exists after "next", so the test level's locomotive is not
		// carried into the loaded level.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(TrainMovement)));

		// a derailment: the line ends under the train; retry plays the level again, back goes to the level selection
		Game.Level(() => loco = Line(0, 0, -5, 0, 5));
		Until(() => WorldUpdater.finished);
		Assert.Equal(1, loco.descarrilado);
		// As with the win, the result panel is checked 2.1 s after finishing.
		Game.Run(2.1f);
		Assert.True(Game.Shows("The trains crashed!"));
		Assert.False(Game.Shows("Level complete!"));
		Game.Click("recover");
		Assert.Equal("test_level", Application.loadedLevelName);
		Assert.False(WorldUpdater.finished);
		// loco is assigned only in the Level callback, so this check relies on retry building the
		// scene through that callback again.
		Assert.Equal(0, loco.descarrilado);	// the new level's train
		Until(() => WorldUpdater.finished);
		Game.Run(2.1f);
		Game.Click("back");
		Assert.Equal("intro_level", Application.loadedLevelName);
		Assert.Equal(4, MainMenu.state);
		Assert.NotEmpty(Game.Buttons("levelbg"));	// the level selection
		Assert.Equal(0, PlayerPrefs.GetInt("LevelComplete_0_5"));

		// A station of colour 2 does not match the locomotive's colour 1, so the train stops there
		// and counts as a wrong-station stop.
		Game.Level(() => Line(2));
		Until(() => WorldUpdater.finished);
		Game.Run(2.1f);
		Assert.True(Game.Shows("A train stopped at the wrong station!"));
		Assert.Equal(1, WorldUpdater.num_trenes_equibocados);

		// The rocks cover the rail gap left at x 5 to 15. The tnt count is 0, so nothing can clear
		// them.
		Game.Level(() => { Line(1, 0, 5, 10, 15); Rocks(10, 0); });
		Until(() => WorldUpdater.finished);
		Game.Run(2.1f);
		Assert.True(Game.Shows("There is not enough dynamite to continue!"));
		NoExceptions();
	}

	[Fact]
	public void TrainsThatTouchExplodeBlowCowsAwayAndShakeTheCamera()
	{
		TrainMovement a = null, b = null;
		Cow cow = null;
		Game.Level(() =>
		{
			Row(0, -20, 30);
			a = Scenes.Locomotive("Train_locomotive_mod", 25, 0, 270, 1);
			// The two locomotives start at x 25 and -15 and head towards each other. The cow at x
			// 5 stands beside their meeting point.
			b = Scenes.Locomotive("Train_locomotive_ave", -15, 0, 90, 2);
			cow = Cow(5, 8);
			Scenes.LevelCamera(5, 0, 0);
		});
		Transform cam = Camera.main.transform;
		Vector3 camStart = cam.position;
		Until(() => a.descarrilado == 1);
		Assert.Equal(1, b.descarrilado);
		// The two positions average to 5, the midpoint of their starts, so the trains meet
		// halfway.
		Assert.Equal(5, (a.transform.position.x + b.transform.position.x) / 2, 1);
		Assert.Equal(2, WorldUpdater.num_trenes_descarrilados);
		Assert.True(Active(a, "explosion") && Active(b, "explosion") && Active(a, "burned_floor"));
		Assert.True(cow.rigidbody.useGravity);
		// The cow stands at z 8, on the +z side of the crash, so it is thrown towards +z.
		Assert.True(cow.rigidbody.velocity.z > 10);	// away from the crash
		Assert.True(Played("Vaca explosion"));
		Game.Run(0.3f);
		Assert.True(Played("Choque un tren"));
		Assert.True(cam.GetComponent<NoiseMovement>().useNoiseInPosition);
		Assert.NotEqual(camStart, cam.position);
		Assert.True(cow.transform.position.z > 9);
		// After another second the shake has ended and the camera is back exactly at its start
		// position.
		Game.Run(1);
		Assert.False(cam.GetComponent<NoiseMovement>().useNoiseInPosition);
		Assert.Equal(camStart, cam.position);
		Game.Run(1);
		Assert.True(Game.Shows("The trains crashed!"));
		NoExceptions();
	}

	[Fact]
	public void SwitchClickTogglesAndTheTrainTakesTheOtherWayRefusedWithATrainOnIt()
	{
		Game.Level(Scenes.Level);
		TrainMovement train = GameObject.Find("Train_locomotive_ave_grey").GetComponent<TrainMovement>();
		// sw is null if the scene has no Railway_2x2_bifurc. The following Find then throws.
		Transform sw = UnityEngine.Object.FindObjectOfType(typeof(Railway_2x2_bifurc)) is Railway_2x2_bifurc b ? b.transform : null;
		Assert.True(sw.Find("railways_bifurc_b_01").gameObject.activeSelf);	// straight on
		// The tap lands on the switch's cell centre at (2.5, 2.5).
		Tap(new Vector3(2.5f, 0, 2.5f));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.True(Played("anim:lever_01") && Played("anim:1direccio1") && Played("click"));
		Assert.True(sw.Find("railways_bifurc_a_01").gameObject.activeSelf);
		Assert.False(sw.Find("railways_bifurc_b_01").gameObject.activeSelf);
		Until(() => train.transform.position.x < 9);	// its front wheels on the switch
		// The same tap with the train's wheels on the switch is refused. The click count stays at
		// 1, the error sound plays and the branch stays as it was.
		Tap(new Vector3(2.5f, 0, 2.5f));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.True(Played("error"));
		Assert.True(sw.Find("railways_bifurc_a_01").gameObject.activeSelf);
		Until(() => train.finalizado);
		Assert.True(train.finalizado_ok);
		Assert.Equal(0, train.transform.position.x, 1);	// up column x 0, at its station
		Assert.InRange(train.transform.position.z + 2, 12.5f, 22.5f);	// its front wheels
		NoExceptions();

		// a switch of type 3 turned a hair under half a turn lies on the cells of the half turn
		Game.Level(() =>
		{
			BifurcClicker root = Scenes.Switch(2.5f, 2.5f, 0);
			root.GetComponentInChildren<Railway_2x2_bifurc>().tipo_bifurcacion = 3;
			root.transform.rotation = Quaternion.Euler(0, 179.999f, 0);
			Scenes.LevelCamera(0, 0, 0);
		});
		Railway_2x2_bifurc turned = (Railway_2x2_bifurc)UnityEngine.Object.FindObjectOfType(typeof(Railway_2x2_bifurc));
		// The lookup with (1, 0, 2) returns the turned switch. The lookup with (-1, 0, 1) returns
		// nothing.
		Assert.Equal(turned, ViasIndex.getInstance().checkViaIndex(1, 0, 2, new GameObject("wheel"), null));
		Assert.Null(ViasIndex.getInstance().checkViaIndex(-1, 0, 1, new GameObject("wheel"), null));
	}

	[Fact]
	public void TrafficLightRedForFiveSecondsStopsTrainsOnItsSectionsRefusedWhenRed()
	{
		TrainMovement train = null;
		Game.Level(() =>
		{
			train = Line(1, 0, 10, 15);
			// The light guards the rails at x 10 and 15, which fill two of the cells Line left
			// empty.
			TrafficLight(12.5f, 5, Rail(10, 0, 0, 0), Rail(15, 0, 0, 0));
		});
		Game.Run(1);
		Tap(new Vector3(12.5f, 0, 5));
		// The time of the switch to red is kept so the return to green can be measured.
		float red = Time.time;
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.True(Played("anim:idle") && Played("click"));
		Game.Run(3.5f);
		Assert.Equal(0, train.vel_act);	// held on the red light's section
		// The train is held somewhere between the light's x 12.5 and x 20.
		Assert.InRange(train.transform.position.x, 12.5f, 20);
		Assert.False(train.finalizado || WorldUpdater.finished);
		Tap(new Vector3(12.5f, 0, 5));
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.True(Played("error"));
		Until(() => train.vel_act > 0);
		// Green comes back 5 s after the tap, give or take 0.1 s.
		Assert.InRange(Time.time - red, 4.9f, 5.1f);	// green again after 5 s
		Assert.True(Played("anim:idle0") && Played("pito"));
		Until(() => train.finalizado);
		Assert.True(train.finalizado_ok);
		NoExceptions();

		// a light guarding one section only
		Game.Level(() =>
		{
			train = Line(1, 0, 15);
			// With null as the second section, the light still holds the train on the one rail it
			// guards.
			TrafficLight(12.5f, 5, Rail(15, 0, 0, 0), null);
		});
		Game.Run(1);
		Tap(new Vector3(12.5f, 0, 5));
		Assert.True(Played("anim:idle"));
		Game.Run(3.5f);
		Assert.Equal(0, train.vel_act);
		Until(() => train.vel_act > 0);
		Assert.True(Played("anim:idle0"));
		NoExceptions();
	}

	[Fact]
	public void RocksClickLightsOneStickBlowAfterASecondAndFreeTheRailsRefusedWithoutSticks()
	{
		TrainMovement train = null;
		Rocks rocks = null, other = null;
		Game.Level(() =>
		{
			// The tnt count is 1. The rocks at (10, 0) block the gap at x 5 to 15, and the rocks
			// at (10, 15) sit off the line.
			train = Line(1, 1, 5, 10, 15);
			rocks = Rocks(10, 0);
			other = Rocks(10, 15);
		});
		Until(() => train.transform.position.x < 21 && train.vel_act == 0);	// held at the rocks
		Game.Run(1);
		Assert.False(train.finalizado || WorldUpdater.finished);
		Tap(rocks.transform.position);
		Assert.Equal(0, WorldUpdater.num_tnt_restantes);
		Assert.True(Active(rocks, "dynamite_01"));
		Assert.True(Played("Dinamita mecha"));
		// The fuse burns for more than 0.8 s. The explosion is checked at 1.1 s.
		Game.Run(0.8f);
		Assert.False(Active(rocks, "explosion"));
		Assert.Equal(0, train.vel_act);
		Game.Run(0.3f);
		Assert.True(Active(rocks, "explosion") && Played("anim:Take 001") && Played("Dinamita explosion"));
		Assert.False(Active(rocks, "dynamite_01"));
		// The only stick was used, so the second rocks refuse the tap.
		Tap(other.transform.position);
		Assert.False(Active(other, "dynamite_01"));
		Assert.True(Played("error"));
		Until(() => train.finalizado);
		Assert.True(train.finalizado_ok);	// through the rocks' rails to its station
		NoExceptions();
	}

	[Fact]
	public void PassengersBoardEveryTwoSecondsAtAStationAClickLetsTheTrainGoRefusedWithoutATrain()
	{
		TrainMovement train = null;
		TrainstationPickup station = null;
		Game.Level(() =>
		{
			train = Line(1, 0, 5, 10, 15);
			// The station's third argument is 2, and boarding stops at 2 passengers.
			station = Station(10, 0, 2);
		});
		// A tap with no train at the station plays the error sound and is not counted as a click.
		Tap(station.transform.position);
		Assert.True(Played("error"));
		Assert.Equal(0, WorldUpdater.num_clicks);
		Until(() => train.transform.position.x < 21 && train.vel_act == 0);
		Game.Run(0.5f);
		// One passenger has boarded 0.5 s after the stop, and the second 2 s later. After 3 s more
		// the count is still 2 and the train still waits.
		Assert.Equal(1, WorldUpdater.passengers_earned[0]);
		Game.Run(2);
		Assert.Equal(2, WorldUpdater.passengers_earned[0]);
		Assert.True(Played("pito"));
		Game.Run(3);
		Assert.Equal(2, WorldUpdater.passengers_earned[0]);
		Assert.Equal(0, train.vel_act);
		Assert.False(train.finalizado);
		// This tap releases the train and is the level's only counted click. The end panel later
		// shows it as "Clicks: 1".
		Tap(station.transform.position);
		Assert.Equal(1, WorldUpdater.num_clicks);
		Until(() => train.finalizado);
		Assert.True(train.finalizado_ok);
		Game.Run(2.1f);
		Assert.True(Game.Shows("Passengers: 2") && Game.Shows("Clicks: 1"));
		NoExceptions();
	}

	// won only once every locomotive is at its station
	[Fact]
	public void LevelRules_WonOnlyWhenEveryLocomotiveArrives()
	{
		TrainMovement near = null, far = null;
		Game.Level(() =>
		{
			near = Line(1);
			// far's station has colour 2 and sits at x -15, farther from the x 25 start than
			// near's station at x 0.
			Row(-15, -20, 30, -15, 2);
			far = Scenes.Locomotive("Train_locomotive_ave", 25, -15, 270, 2);
		});
		Until(() => near.finalizado_ok);
		// A second after near arrives the level is still unfinished, because far has not reached
		// its station.
		Game.Run(1);
		Assert.False(WorldUpdater.finished || far.finalizado);
		Until(() => WorldUpdater.finished);
		Assert.True(far.finalizado_ok);
		Assert.Equal(2, WorldUpdater.state);
		NoExceptions();
	}
}

/// <summary>
/// Compares vectors by distance for Assert.Equal, with d as the tolerance. The hash is constant, so
/// hashing never separates two vectors and Equals alone decides.
/// </summary>
class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
{
	readonly float d;
	public Vec(float d) { this.d = d; }
	public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) <= d;
	public int GetHashCode(Vector3 v) => 0;
}
