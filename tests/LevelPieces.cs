// Level pieces that example/Level.cs does not build, laid out as a scene file holds them (children, names, tags,
// colliders, inspector fields as each script's Start reads them), and a click on a world object at its screen point.
using System.Linq;
using UnityEngine;
using static Scenes;

public static class Pieces
{
	// a rail at (x, y, z); with a parent it is one of that piece's "via" children
	public static Railway_1x1 Rail(float x, float y, float z, float angleY, bool braking = false, int color = 0, GameObject parent = null)
	{
		Railway_1x1 r = Scenes.Rail(x, z, angleY, braking, color, y);
		// The "via" tag and the parent make the rail one of that piece's rails.
		if (parent != null) { r.transform.parent = parent.transform; r.gameObject.tag = "via"; }
		return r;
	}

	// rails along row z from x `from` to `to` but on the cells skipped; with a stationColor, a station of it at x station
	public static void Row(float z, float from, float to, float station = 0, int stationColor = 0, params float[] skip)
	{
		// Cells are 5 units apart, so Row(0, -10, 10) covers x -10, -5, 0, 5 and 10. station and
		// skip are compared exactly, so they must fall on those steps.
		for (float x = from; x <= to; x += 5)
			if (stationColor > 0 && x == station) Rail(x, 0, z, 0, true, stationColor);
			else if (!skip.Contains(x)) Rail(x, 0, z, 0);
	}

	// a 2 x 2 curve with its corner at (x, z): at angleY 0 it joins row z - 2.5 on the right with column x - 2.5 above
	public static Railway_2x2_curve Curve(float x, float z, float angleY)
	{
		GameObject g = Child(null, "Railway_2x2_curve", new Vector3(x, 0, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Railway_2x2_curve>();
	}

	public static Railway_1x1_cross Cross(float x, float z) => Child(null, "Railway_1x1_cross", new Vector3(x, 0, z)).AddComponent<Railway_1x1_cross>();

	// a ramp from the cell at (x, y, z) down one level (11 units) over 5 cells: at angleY 0 towards +x, 90 towards -z
	public static Railway_ramp Ramp(float x, float y, float z, float angleY)
	{
		GameObject g = Child(null, "Railway_ramp", new Vector3(x, y, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Railway_ramp>();
	}

	public static TrainMovement Wagon(float x, float z, float angleY, int color)
	{
		TrainMovement w = Scenes.Locomotive("Train_wagon", x, z, angleY, color);
		w.is_wagon = true;
		return w;
	}

	// a traffic light at (x, z) guarding two rail sections, or one (each rail in its section's object)
	public static SemaforoClicker TrafficLight(float x, float z, Railway_1x1 tramo1, Railway_1x1 tramo2)
	{
		GameObject root = Child(null, "Semaforo", new Vector3(x, 0, z));
		// The root's 4 x 2 x 4 box is what a click picks.
		root.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
		Highlight(root);
		GameObject light = Child(root, "Traffic_light_01", root.transform.position);
		light.AddComponent<Renderer>();
		light.AddComponent<Animation>();
		Semaforo s = light.AddComponent<Semaforo>();
		// Each rail moves under a new section object at its own position. That object has no
		// parent.
		s.tramo1 = Child(null, "Railway_tramo", tramo1.transform.position);
		tramo1.transform.parent = s.tramo1.transform;
		if (tramo2 != null)
		{
			s.tramo2 = Child(null, "Railway_tramo", tramo2.transform.position);
			tramo2.transform.parent = s.tramo2.transform;
		}
		s.greenlight_clip = (AudioClip)Resources.Load("Audio/pito");
		return root.AddComponent<SemaforoClicker>();
	}

	// rocks on three rails along x centred on (x, z), blown with one stick of dynamite
	public static Rocks Rocks(float x, float z)
	{
		GameObject root = Child(null, "Railway_rocks", new Vector3(x, 0, z));
		root.AddComponent<BoxCollider>().size = new Vector3(15, 2, 5);
		root.AddComponent<AudioSource>();
		// Three braking rails at x - 5, x and x + 5, as children of the rocks.
		for (int i = -1; i <= 1; i++) Rail(x + 5 * i, 0, z, 0, true, 0, root);
		Highlight(root);
		foreach (string n in new[] { "explosion", "explode_plane", "dynamite_01" }) Child(root, n, root.transform.position);
		Child(root, "rocks", root.transform.position).AddComponent<Animation>();
		return root.AddComponent<Rocks>();
	}

	// a passenger station on three rails along x centred on (x, z), with passengers of colour 1
	public static TrainstationPickup Station(float x, float z, int passengers)
	{
		GameObject root = Child(null, "Trainstation", new Vector3(x, 0, z));
		BoxCollider box = root.AddComponent<BoxCollider>();
		box.size = new Vector3(15, 12, 5);
		// A trigger, so trains pass through and get OnTrigger messages instead of collisions.
		box.isTrigger = true;
		for (int i = -1; i <= 1; i++) Rail(x + 5 * i, 0, z, 0, false, 0, root);
		Highlight(root);
		TrainstationPickup st = root.AddComponent<TrainstationPickup>();
		st.PassengerPrefabs = new[] { Child(null, "passenger_red", new Vector3(0, -50, 0)) };
		st.num_passengers = new[] { passengers };
		st.passenger_clip = (AudioClip)Resources.Load("Audio/click");
		st.bipbip_clip = (AudioClip)Resources.Load("Audio/pito");
		return st;
	}

	public static Cow Cow(float x, float z)
	{
		GameObject g = Child(null, "cow", new Vector3(x, 0, z), "cow");
		g.AddComponent<Animation>();
		// A body is needed because two boxes without one never meet. Gravity is off so the cow
		// stays at y 0.
		g.AddComponent<Rigidbody>().useGravity = false;
		Child(g, "cow_fuf_unfold3d", g.transform.position);
		Child(g, "cowshadow", g.transform.position);
		return g.AddComponent<Cow>();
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
		GameObject g = Child(parent, name, pos);
		// 10 high and centred on pos, so it spans 5 units above and below.
		Box(g, Vector3.zero, new Vector3(1, 10, 1), true);
		return g;
	}

	// a speed-up pad over three cells along x centred on (x, z), accelerating on its rails
	public static Speedup Pad(float x, float z, params Railway_1x1[] vias)
	{
		GameObject g = Child(null, "Speedup", new Vector3(x, 0, z));
		// Centre raised 4, so the 8-high box spans y 0 to 8.
		Box(g, new Vector3(0, 4, 0), new Vector3(15, 8, 8), true);
		Speedup s = g.AddComponent<Speedup>();
		s.vias = vias;
		s.high = Highlight(g);
		return s;
	}

	public static Portal Portal(float x, float z, float angleY)
	{
		GameObject g = Child(null, "Portal", new Vector3(x, 0, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		Box(g, new Vector3(0, 4, 0), new Vector3(1, 8, 4), true);
		return g.AddComponent<Portal>();
	}

	// a straight road of 2 x 2 cells centred on (x, z): its centre line lies on a cell boundary
	public static Road_01 Road(float x, float z, float angleY)
	{
		GameObject g = Child(null, "Road_01", new Vector3(x, 0, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Road_01>();
	}

	// a curved road turning at the crossing (x, z) of its ends' centre lines, each end 10 units from it:
	// at angleY 0 it joins the row on the left with the column above, each 90 degrees turns it clockwise
	public static Road_curve RoadCurve(float x, float z, float angleY)
	{
		// At angleY 0 the object sits at (x - 5, z + 5). At 90 it sits at (x + 5, z + 5).
		Vector3 pivot = Quaternion.Euler(0, angleY, 0) * new Vector3(-5, 0, 5);
		GameObject g = Child(null, "Road_curve", new Vector3(x + pivot.x, 0, z + pivot.z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Road_curve>();
	}

	// a car built as a locomotive (standing up, local -y ahead), its bumper 3 units ahead
	public static CarMovement Car(float x, float z, float angleY)
	{
		CarMovement car = Locomotive<CarMovement, CarWheelsMove>("Car", x, z, angleY, 0, new Vector3(2, 4, 2), 1.5f);
		car.tag = "car";
		GameObject bumper = Child(car.gameObject, "parachoques", car.transform.position);
		// The car stands up with local -y ahead, so this puts the bumper 3 units in front.
		bumper.transform.localPosition = new Vector3(0, -3, 0);
		Box(bumper, Vector3.zero, Vector3.one * 1.5f, true);
		bumper.AddComponent<Parachoques>();
		return car;
	}

	public static Barrier Barrier(float x, float z, bool closed, params Road_01[] roads)
	{
		GameObject g = Child(null, "Barrier", new Vector3(x, 0, z));
		Box(g, Vector3.zero, new Vector3(4, 2, 4), false);
		Highlight(g);
		Barrier b = g.AddComponent<Barrier>();
		b.vias = roads;
		b.cerrada = closed;
		return b;
	}

	// a bank on three rails along x centred on (x, z); its building (the clickable box) beside them at z + 5
	public static Bank Bank(float x, float z, int coins)
	{
		GameObject g = Child(null, "Bank", new Vector3(x, 0, z));
		// The box centre is shifted 5 along z, so the building sits beside the rails and not on
		// them. It spans y 0 to 2.
		Box(g, new Vector3(0, 1, 5), new Vector3(15, 2, 5), false);
		for (int i = -1; i <= 1; i++) Rail(x + 5 * i, 0, z, 0, false, 0, g);
		Highlight(g);
		Child(g, "CoinsAnim", g.transform.position).AddComponent<CoinsAnim>();
		Bank b = g.AddComponent<Bank>();
		b.coins = coins;
		return b;
	}

	// a tutorial alert: an arrow in the screen's middle and its text, after delay seconds
	public static TutorialFlechaAlerta Tutorial(int delay, string text)
	{
		GameObject g = Child(null, "Tutorial", Vector3.zero);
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

	// the editor's scene: its camera high above, a rail prefab (kept aside, on the pieces' layer 9) with its button,
	// the highlight, and a decoration (on the default layer) over the point where pieces are added
	public static void EditorScene()
	{
		// At y 600 the camera is above every piece, and picking rays start at its height or 1
		// above the highest box, whichever is higher.
		GameObject cam = Child(null, "Main Camera", new Vector3(0, 600, 0), "MainCamera");
		// 20 screen pixels per world unit.
		cam.AddComponent<Camera>().scale = 20;
		Editor ed = cam.AddComponent<Editor>();
		// Kept at (500, 0, 500), away from the area around the origin where pieces are added.
		GameObject rail = Child(null, "Railway_1x1", new Vector3(500, 0, 500), "via");
		rail.transform.rotation = Quaternion.Euler(270, 0, 0);
		rail.layer = 9;
		// Its box spans y 3 to 7 on layer 0, so a ray cast with a mask of only layer 9 passes it.
		Box(Child(null, "tree", new Vector3(0, 5, 0)), Vector3.zero, Vector3.one * 4, false);
		// Turned 270 about x, the thin z side points up, giving a flat 5 x 5 cell 0.5 high.
		Box(rail, Vector3.zero, new Vector3(5, 5, 0.5f), false);
		rail.AddComponent<Railway_1x1>();
		rail.AddComponent<ViaChecker>();
		ed.vias = new[] { rail };
		ed.vias_tex = new[] { (Texture)Resources.Load("Textures/flecha") };
		ed.decoration = new GameObject[0];
		ed.trains = new GameObject[0];
		ed.highlight = Child(null, "highlight", Vector3.zero);
	}

	// a click on a world point where it shows on the screen, seen by the next frame
	public static void Tap(Vector3 p)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		// WorldToScreenPoint counts y up from the bottom, while Click takes y from the top, so y
		// is flipped.
		Engine.Click(s.x, Screen.height - s.y);
		Engine.Frame();
	}
}
