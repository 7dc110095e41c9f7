// Stand-in for the iTween tweening plugin: a component on the target that runs the tween over frame time.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the target, which waits out any delay and then eases its
/// property by frame time, sending the named onstart, onupdate and oncomplete messages and
/// destroying itself at the end. Static helpers sample a Catmull-Rom curve through a path.
/// </summary>
public class iTween : MonoBehaviour
{
	Hashtable args;
	string type; // "value", "move", "moveby", "fade"
	float time = 1f, delay, waited, runningTime, percentage;
	bool running;
	Func<float, float> ease;
	float fromF, toF;
	Vector3 fromV, toV, movedBy;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "moveby"); }

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Launch(target, Hash("alpha", alpha, "time", time), "fade");
		foreach (Transform child in target.transform) FadeTo(child.gameObject, alpha, time);
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		t.type = type;
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) t.delay = Convert.ToSingle(args["delay"]);
		t.ease = Ease(args.Contains("easetype") ? args["easetype"].ToString() : "easeOutExpo");
	}

	static Func<float, float> Ease(string name)
	{
		// Only three curves have names here, and any other name, such as linear, gets easeOutExpo.
		// iTween itself has many more ease types.
		switch (name)
		{
			case "easeOutQuad": return t => t * (2f - t);
			case "easeOutCubic": return t => (t - 1f) * (t - 1f) * (t - 1f) + 1f;
			case "easeOutElastic": return t => t <= 0f ? 0f : t >= 1f ? 1f : MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * 2f * MathF.PI / 0.3f) + 1f;
			default: return t => 1f - MathF.Pow(2f, -10f * t); // easeOutExpo, iTween's default
		}
	}

	public virtual void Update()
	{
		if (!running)
		{
			if (waited < delay) { waited += Time.deltaTime; if (waited < delay) return; }
			Begin();
		}
		if (percentage < 1f)
		{
			Apply(ease(percentage));
			if (type == "value") CallBack("onupdate", fromF + (toF - fromF) * ease(percentage));
			else CallBack("onupdate", null);
			runningTime += Time.deltaTime;
			percentage = time > 0f ? runningTime / time : 1f;
		}
		else
		{
			Apply(1f);
			if (type == "value") CallBack("onupdate", toF);
			Destroy(this);
			CallBack("oncomplete", null);
		}
	}

	void Begin()
	{
		running = true;
		CallBack("onstart", null);
		switch (type)
		{
			case "value": fromF = Convert.ToSingle(args["from"]); toF = Convert.ToSingle(args["to"]); break;
			case "move":
				fromV = toV = transform.position;
				// Only x, y and z set the goal. This stub ignores iTween's position and path
				// arguments.
				if (args.Contains("x")) toV.x = Convert.ToSingle(args["x"]);
				if (args.Contains("y")) toV.y = Convert.ToSingle(args["y"]);
				if (args.Contains("z")) toV.z = Convert.ToSingle(args["z"]);
				if (args.Contains("speed")) time = Vector3.Distance(fromV, toV) / Convert.ToSingle(args["speed"]);
				if (args.Contains("orienttopath") && (bool)args["orienttopath"])
				{
					Vector3 dir = toV - fromV;
					if ((args["axis"] as string) == "y") dir.y = 0f;
					if (dir != Vector3.zero) transform.rotation = Quaternion.LookRotation(dir);
				}
				break;
			case "moveby": toV = (Vector3)args["amount"]; movedBy = Vector3.zero; break;
			case "fade":
				if (renderer) fromF = renderer.material.color.a;
				toF = Convert.ToSingle(args["alpha"]);
				break;
		}
	}

	void Apply(float e)
	{
		switch (type)
		{
			case "move": transform.position = fromV + (toV - fromV) * e; break;
			case "moveby":
				Vector3 step = toV * e - movedBy; // moved in the object's own space, as Translate(v, Space.Self)
				transform.position = transform.position + transform.rotation * step;
				movedBy = toV * e;
				break;
			case "fade":
				if (!renderer) break;
				Color c = renderer.material.color;
				c.a = fromF + (toF - fromF) * e;
				renderer.material.color = c;
				break;
		}
	}

	void CallBack(string kind, object value)
	{
		if (args.Contains(kind)) SendMessage((string)args[kind], value, SendMessageOptions.DontRequireReceiver);
	}

	// The Catmull-Rom curve through the points, with a control point extrapolated at each end.
	static Vector3[] ControlPoints(Vector3[] path)
	{
		Vector3[] pts = new Vector3[path.Length + 2];
		System.Array.Copy(path, 0, pts, 1, path.Length);
		int n = pts.Length;
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[n - 1] = pts[n - 2] + (pts[n - 2] - pts[n - 3]);
		return pts;
	}

	static Vector3 Interp(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int i = Math.Min((int)MathF.Floor(t * sections), sections - 1);
		float u = t * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent) { return Interp(ControlPoints(path), percent); }

	public static float PathLength(Vector3[] path)
	{
		Vector3[] pts = ControlPoints(path);
		Vector3 prev = Interp(pts, 0f);
		float length = 0f;
		int samples = path.Length * 20;
		for (int i = 1; i <= samples; i++)
		{
			Vector3 cur = Interp(pts, (float)i / samples);
			length += Vector3.Distance(prev, cur);
			prev = cur;
		}
		return length;
	}
}
