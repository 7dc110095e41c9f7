/*
 * Turns a mouse drag into a sideways hop. On release, a mostly horizontal drag moves the object 3
 * world units along x or z, picked by its yaw and the drag's direction. For example, a rightward
 * drag at 90 degrees gives z minus 3.
 */
using UnityEngine;

[System.Serializable]
public class TrainJump : MonoBehaviour {
	public int start_x = 0;
	public int start_y = 0;
	public int end_x = 0;
	public int end_y = 0;
	public int inc_x = 0;
	public int inc_y = 0;

	// Update is called once per frame
	public new void Update () {
		if (Input.GetMouseButtonDown(0)) {
        	start_x = (int)Input.mousePosition.x;
			start_y = (int)Input.mousePosition.y;
		}

		if (Input.GetMouseButtonUp(0)) {
        	end_x = (int)Input.mousePosition.x;
			end_y = (int)Input.mousePosition.y;
			inc_x = end_x - start_x;
			inc_y = end_y - start_y;

			// Vertical-dominant drags and ties are ignored. For example, a drag from (100,200) to
			// (160,220) gives inc_x 60 against inc_y 20, so it counts as a rightward swipe.
			if (Mathf.Abs(inc_x) > Mathf.Abs(inc_y)) {
				Debug.Log(transform.eulerAngles.y);
				int angle_y = (int)transform.eulerAngles.y;
				while (angle_y < 0) angle_y += 360;
				while (angle_y > 360) angle_y -= 360;

				// Only exact right-angle headings move the object. Because of int truncation, a
				// yaw of 89.9 becomes 89 and does nothing.
				if (angle_y % 90 == 0) {
					if (angle_y == 0) {
						if (inc_x > 0) {
							transform.position = transform.position + new Vector3(3, 0, 0);
						} else {
							transform.position = transform.position + new Vector3(-3, 0, 0);
						}
					} else if (angle_y == 90) {
						if (inc_x > 0) {
							transform.position = transform.position + new Vector3(0, 0, -3);
						} else {
							transform.position = transform.position + new Vector3(0, 0, 3);
						}
					} else if (angle_y == 180) {
						if (inc_x > 0) {
							transform.position = transform.position + new Vector3(-3, 0, 0);
						} else {
							transform.position = transform.position + new Vector3(3, 0, 0);
						}
					} else if (angle_y == 270) {
						if (inc_x > 0) {
							transform.position = transform.position + new Vector3(0, 0, 3);
						} else {
							transform.position = transform.position + new Vector3(0, 0, -3);
						}
					}
				}
			}
		}
	}
}
