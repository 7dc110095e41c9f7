// Level pieces that example/Level.cs does not build, laid out as a scene file holds them (children, names, tags,
// colliders, inspector fields as each script's Start reads them), and a click on a world object at its screen point.
using UnityEngine;

public static class Pieces
{
	static GameObject Obj(string name, Vector3 pos, GameObject parent = null, string tag = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = pos;
		if (tag != null) g.tag = tag;
		return g;
	}

	static HighlightPlane Plane(GameObject parent)
	{
		GameObject p = Obj("hilight_plane", parent.transform.position, parent);
		p.AddComponent<Renderer>();
		HighlightPlane h = p.AddComponent<HighlightPlane>();
		h.click_clip = (AudioClip)Resources.Load("Audio/click");
		return h;
	}

	// a rail at (x, y, z); with a parent it is one of that piece's "via" children
	public static Railway_1x1 Rail(float x, float y, float z, float angleY, bool braking = false, int color = 0, GameObject parent = null)
	{
		Railway_1x1 r = Scenes.Rail(x, z, angleY, braking, color);
		r.transform.position = new Vector3(x, y, z);
		if (parent != null) { r.transform.parent = parent.transform; r.gameObject.tag = "via"; }
		return r;
	}

	// a 2 x 2 curve with its corner at (x, z): at angleY 0 it joins row z - 2.5 on the right with column x - 2.5 above
	public static Railway_2x2_curve Curve(float x, float z, float angleY)
	{
		GameObject g = Obj("Railway_2x2_curve", new Vector3(x, 0, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Railway_2x2_curve>();
	}

	public static Railway_1x1_cross Cross(float x, float z) => Obj("Railway_1x1_cross", new Vector3(x, 0, z)).AddComponent<Railway_1x1_cross>();

	// a ramp from the cell at (x, y, z) down one level (11 units) over 5 cells: at angleY 0 towards +x, 90 towards -z
	public static Railway_ramp Ramp(float x, float y, float z, float angleY)
	{
		GameObject g = Obj("Railway_ramp", new Vector3(x, y, z));
		g.transform.rotation = Quaternion.Euler(0, angleY, 0);
		return g.AddComponent<Railway_ramp>();
	}

	public static TrainMovement Wagon(float x, float z, float angleY, int color)
	{
		TrainMovement w = Scenes.Locomotive("Train_wagon", x, z, angleY, color);
		w.is_wagon = true;
		return w;
	}

	// a traffic light at (x, z) guarding two rail sections (each rail in its section's object)
	public static SemaforoClicker TrafficLight(float x, float z, Railway_1x1 tramo1, Railway_1x1 tramo2)
	{
		GameObject root = Obj("Semaforo", new Vector3(x, 0, z));
		root.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
		Plane(root);
		GameObject light = Obj("Traffic_light_01", root.transform.position, root);
		light.AddComponent<Renderer>();
		light.AddComponent<Animation>();
		Semaforo s = light.AddComponent<Semaforo>();
		s.tramo1 = Obj("Railway_tramo", tramo1.transform.position);
		s.tramo2 = Obj("Railway_tramo", tramo2.transform.position);
		tramo1.transform.parent = s.tramo1.transform;
		tramo2.transform.parent = s.tramo2.transform;
		s.greenlight_clip = (AudioClip)Resources.Load("Audio/pito");
		return root.AddComponent<SemaforoClicker>();
	}

	// rocks on three rails along x centred on (x, z), blown with one stick of dynamite
	public static Rocks Rocks(float x, float z)
	{
		GameObject root = Obj("Railway_rocks", new Vector3(x, 0, z));
		root.AddComponent<BoxCollider>().size = new Vector3(15, 2, 5);
		root.AddComponent<AudioSource>();
		for (int i = -1; i <= 1; i++) Rail(x + 5 * i, 0, z, 0, true, 0, root);
		Plane(root);
		foreach (string n in new[] { "explosion", "explode_plane", "dynamite_01" }) Obj(n, root.transform.position, root);
		Obj("rocks", root.transform.position, root).AddComponent<Animation>();
		return root.AddComponent<Rocks>();
	}

	// a passenger station on three rails along x centred on (x, z), with passengers of colour 1
	public static TrainstationPickup Station(float x, float z, int passengers)
	{
		GameObject root = Obj("Trainstation", new Vector3(x, 0, z));
		BoxCollider box = root.AddComponent<BoxCollider>();
		box.size = new Vector3(15, 12, 5);
		box.isTrigger = true;
		for (int i = -1; i <= 1; i++) Rail(x + 5 * i, 0, z, 0, false, 0, root);
		Plane(root);
		TrainstationPickup st = root.AddComponent<TrainstationPickup>();
		st.PassengerPrefabs = new[] { Obj("passenger_red", new Vector3(0, -50, 0)) };
		st.num_passengers = new[] { passengers };
		st.passenger_clip = (AudioClip)Resources.Load("Audio/click");
		st.bipbip_clip = (AudioClip)Resources.Load("Audio/pito");
		return st;
	}

	public static Cow Cow(float x, float z)
	{
		GameObject g = Obj("cow", new Vector3(x, 0, z), null, "cow");
		g.AddComponent<Animation>();
		g.AddComponent<Rigidbody>().useGravity = false;
		Obj("cow_fuf_unfold3d", g.transform.position, g);
		Obj("cowshadow", g.transform.position, g);
		return g.AddComponent<Cow>();
	}

	// a click on a world point where it shows on the screen, seen by the next frame
	public static void Tap(Vector3 p)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		Engine.Click(s.x, Screen.height - s.y);
		Engine.Frame();
	}
}
