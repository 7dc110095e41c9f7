/*
 * Provides a small track editor. Pointer input selects pieces, and GUI buttons spawn, nudge and
 * rotate them. Update ray-casts mouse clicks and touch begins against layer 9 and stores the hit
 * "via" transform in selected, moving the highlight object onto it. OnGUI acts on selected. moveTo
 * snaps to a 5-unit grid, with per-rotation offsets for curve pieces, and roundAngle keeps yaw at
 * multiples of 90.
 */
using UnityEngine;

[System.Serializable]
public class Editor : MonoBehaviour {

	public GameObject[] vias;

	public Texture[] vias_tex;

	public GameObject[] decoration;

	public GameObject[] trains;

	public GameObject highlight;

	/// <summary>
	/// Piece the move and rotate buttons act on; it stays null until a raycast hits a "via", and
	/// the buttons only appear after that.
	/// </summary>
	private Transform selected;

	private float snapValue;

	public Editor() {
		snapValue = 5;
	}

	public virtual void Start() {
		selected = null;
	}

	public virtual void Update() {
		RaycastHit hit;
		// Only layer 9 is tested, so pieces must sit on that layer to be picked.
		int layersMask = 1 << 9;
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, layersMask)) {
				if (hit.transform.tag == "via") {
					highlight.transform.position = hit.transform.position;
					selected = hit.transform;
				}
			}
		}
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.GetTouch(i).phase == TouchPhase.Began) {
				Ray ray = camera.ScreenPointToRay(Input.GetTouch(i).position);
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, layersMask) && hit.transform.tag == "via") {
					// The touch path also tints the hit piece red through _TintColor, which the
					// mouse path does not do.
					hit.transform.renderer.material.SetColor("_TintColor", new Color(1, 0, 0, 1));
					highlight.transform.position = hit.transform.position;
					selected = hit.transform;
				}
			}
		}
	}

	public virtual void OnGUI() {
		// One button per vias_tex entry spawns vias[i] at a fixed spot lying flat (270 degrees on
		// X), so vias needs at least as many entries as vias_tex.
		for (int i = 0; i < vias_tex.Length; i++) if (GUI.Button(new Rect(10, 10 + i * 50, 50, 50), vias_tex[i])) UnityEngine.Object.Instantiate(vias[i], new Vector3(0, 0.3421212f, 0), Quaternion.Euler(270, 0, 0));
		if (selected != null) {
			if (GUI.Button(new Rect(60, 10, 50, 20), "left")) {
				// This button goes through moveTo and snaps to the grid; the other three shift by
				// exactly 5 without snapping.
				moveTo(selected.position.x + 5, selected.position.z);
				highlight.transform.position = selected.position;
			}
			if (GUI.Button(new Rect(120, 40, 50, 20), "right")) {
				float newPos = selected.position.x - 5;
				Vector3 pos = selected.position;
				pos.x = newPos;
				selected.position = pos;
				highlight.transform.position = selected.position;
			}
			if (GUI.Button(new Rect(120, 10, 50, 20), "up")) {
				float newPos = selected.position.z - 5;
				Vector3 pos = selected.position;
				pos.z = newPos;
				selected.position = pos;
				highlight.transform.position = selected.position;
			}
			if (GUI.Button(new Rect(60, 40, 50, 20), "down")) {
				float newPos = selected.position.z + 5;
				Vector3 pos = selected.position;
				pos.z = newPos;
				selected.position = pos;
				highlight.transform.position = selected.position;
			}
			if (GUI.Button(new Rect(180, 10, 50, 20), "rotate+")) {
				// The new yaw is snapped to a multiple of 90 in [0, 360), so repeated presses
				// cannot drift off the quarter turns.
				float newAng = roundAngle(selected.rotation.eulerAngles.y + 90);
				Quaternion target = selected.rotation;
				Vector3 angles = target.eulerAngles;
				angles.y = newAng;
				target.eulerAngles = angles;
				selected.rotation = target;
				highlight.transform.position = selected.position;
			}
			if (GUI.Button(new Rect(180, 40, 50, 20), "rotate-")) {
				float newAng = roundAngle(selected.rotation.eulerAngles.y - 90);
				Quaternion target = selected.rotation;
				Vector3 angles = target.eulerAngles;
				angles.y = newAng;
				target.eulerAngles = angles;
				selected.rotation = target;
				highlight.transform.position = selected.position;
			}
		}
	}

	public virtual void moveTo(float x, float z) {
		// Curve pieces have their origin off the grid, so the snap is applied to position minus a
		// per-rotation offset and the offset is added back. For example, at rotation 0 with x =
		// 17.526: round(17.526 - 2.526) = 15, giving 17.526 again.
		if (selected.name.StartsWith("Railway_2x2_curve", System.StringComparison.Ordinal)) {
			float offX = 0;
			float offZ = 0;
			// Rounding may yield 360, which the loops below wrap to 0. Any yaw that is not exactly
			// 0, 90, 180 or 270 leaves both offsets at 0.
			float rot = Mathf.Round(selected.rotation.eulerAngles.y);
			for (; rot < 0; rot = rot + 360) {
			}
			for (; rot >= 360; rot = rot - 360) {
			}
			if (rot == 0) {
				offX = 2.526f;
				offZ = 2.519f;
			} else if (rot == 90) {
				offX = 2.519f;
				offZ = 2.474f;
			} else if (rot == 180) {
				offX = 2.474f;
				offZ = 2.481f;
			} else if (rot == 270) {
				offX = 2.481f;
				offZ = 2.526f;
			}
			float newX = round(x - offX) + offX;
			Vector3 pos = selected.position;
			pos.x = newX;
			selected.position = pos;
			float newZ = round(z - offZ) + offZ;
			pos = selected.position;
			pos.z = newZ;
			selected.position = pos;
		} else {
			float newX = round(x);
			Vector3 pos = selected.position;
			pos.x = newX;
			selected.position = pos;
			float newZ = round(z);
			pos = selected.position;
			pos.z = newZ;
			selected.position = pos;
		}
	}

	public static float roundAngle(float input) {
		// For example, 95 becomes 90 * round(1.06) = 90, and -90 is wrapped by the loop to 270.
		float output = 90 * Mathf.Round(input / 90);
		for (; output < 0; output = output + 360) {
		}
		for (; output >= 360; output = output - 360) {
		}
		return output;
	}

	public virtual float round(float input) {
		// Snaps to the nearest multiple of snapValue (5); for example, 7.4 becomes 5 * round(1.48)
		// = 5.
		return snapValue * Mathf.Round(input / snapValue);
	}
}
