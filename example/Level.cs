// The level scene: one small layout used for every level name, and the piece builders it is made of
// (public, so tests can lay out other levels). Cells are 5 units; rails lie at y 0, trains run 4.4 above.
using UnityEngine;

public static partial class Scenes
{
	// The train (colour 1) comes from the right along row z 0. The switch (cells x 0..1, z 0..1) sends it on to the
	// left, to the station of colour 2 (a wrong destination), or, once clicked, up column x 0 to the station of its colour.
	public static void Level()
	{
		for (int x = 10; x <= 35; x += 5) Rail(x, 0, 0, false, 0);
		Switch(2.5f, 2.5f, 0);
		Rail(-5, 0, 0, false, 0);
		Rail(-10, 0, 0, true, 2);
		Rail(-15, 0, 0, true, 2);
		Rail(0, 10, 90, false, 0);
		Rail(0, 15, 90, true, 1);
		Rail(0, 20, 90, true, 1);
		// named as level_modern_01's train, which TrainMovement looks up there
		Locomotive("Train_locomotive_ave_grey", 30, 0, 270, 1);
		LevelCamera(10, 10, 0);
		Payments();
	}

	// an object at position (world), under parent if any
	public static GameObject Child(GameObject parent, string name, Vector3 position, string tag = null)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent?.transform;
		g.transform.position = position;
		if (tag != null) g.tag = tag;
		return g;
	}

	// the plane a clickable piece lights up
	public static HighlightPlane Highlight(GameObject parent)
	{
		GameObject p = Child(parent, "hilight_plane", parent.transform.position);
		p.AddComponent<Renderer>();
		HighlightPlane h = p.AddComponent<HighlightPlane>();
		h.click_clip = (AudioClip)Resources.Load("Audio/click");
		return h;
	}

	// a straight rail piece centred on (x, y, z), along x (angleY 0) or z (90); a braking one is a station of its colour
	public static Railway_1x1 Rail(float x, float z, float angleY, bool braking, int color, float y = 0)
	{
		GameObject g = new GameObject(braking ? "Railway_station" : "Railway_1x1");
		g.transform.position = new Vector3(x, y, z);
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		Railway_1x1 rail = g.AddComponent<Railway_1x1>();
		rail.frenando = braking;
		rail.color = color;
		return rail;
	}

	// a switch (type 1) with its corner at (x, z), on the 2 x 2 cells around it; at angleY 0 its common end is on
	// the right of row z - 2.5, the straight way goes left along that row, the curve goes up column x - 2.5
	public static BifurcClicker Switch(float x, float z, float angleY)
	{
		Vector3 pos = new Vector3(x, 0, z);
		GameObject root = new GameObject("Railway_bifurc");
		root.transform.position = pos;
		root.transform.rotation = Quaternion.Euler(0, angleY, 0);
		root.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
		Highlight(root);
		Child(root, "lever", pos).AddComponent<Animation>();
		GameObject anim = Child(root, "bifurc", pos);
		anim.AddComponent<Animation>();
		GameObject sw = Child(anim, "Railway_2x2_bifurc", pos);
		Child(sw, "railways_bifurc_a_01", pos).AddComponent<Renderer>();
		Child(sw, "railways_bifurc_b_01", pos).AddComponent<Renderer>();
		sw.AddComponent<Railway_2x2_bifurc>();
		return root.AddComponent<BifurcClicker>();
	}

	// a locomotive centred on (x, z), heading angleY (270: towards -x); turned as TrainMovement turns it (standing
	// up: its local -y is ahead), wheels 4 units apart
	public static TrainMovement Locomotive(string name, float x, float z, float angleY, int color) =>
		Locomotive<TrainMovement, TrainWheelsMove>(name, x, z, angleY, color, new Vector3(2.5f, 6, 3), 2);

	// the same with movement script T (a car's too) on wheels W, its box of that size, its wheels that far from its centre
	public static T Locomotive<T, W>(string name, float x, float z, float angleY, int color, Vector3 size, float wheel) where T : TrainMovement where W : TrainWheelsMove
	{
		Vector3 pos = new Vector3(x, 4.4f, z);
		GameObject g = Child(null, name, pos, "Player");
		g.transform.rotation = Quaternion.Euler(0, angleY, 0) * Quaternion.Euler(270, 0, 0);
		g.AddComponent<AudioSource>();
		g.AddComponent<Renderer>();
		g.AddComponent<BoxCollider>().size = size;
		T train = g.AddComponent<T>();	// brings its Rigidbody
		g.rigidbody.useGravity = false;	// until it derails
		train.color = color;
		train.maxSpeed = 4;
		for (int i = 0; i < 2; i++)
		{
			GameObject w = Child(g, i == 0 ? "TrainPointDel" : "TrainPointTras", pos, "trainpoint");
			w.transform.localPosition = new Vector3(0, i == 0 ? -wheel : wheel, 0);
			w.AddComponent<BoxCollider>().isTrigger = true;
			w.AddComponent<W>().tipo_rueda = i;
		}
		foreach (string n in new string[] { "contact_shadow", "flag", "explosion", "fum", "explode_plane", "fireworks" })
			Child(g, n, pos);
		Child(g, "burned_floor", new Vector3(x, 0, z));
		return train;
	}

	// the level's camera above (x, z): 20 pixels a unit, with the level's manager and the solution recorder
	public static WorldUpdater LevelCamera(float x, float z, int numTnt)
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(x, 60, z);
		cam.AddComponent<Camera>().scale = 20;
		cam.AddComponent<AudioSource>();
		cam.AddComponent<NoiseMovement>();
		cam.AddComponent<XMLWriter>();
		cam.AddComponent<SolutionRecorder>();
		WorldUpdater world = cam.AddComponent<WorldUpdater>();
		world.num_tnt = numTnt;
		return world;
	}
}
