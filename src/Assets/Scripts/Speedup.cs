/*
 * Turns a trigger zone into a clickable control. While a Player-tagged collider is inside, a click
 * sets frenando and velocidadFrenado (from speed, -100 by default) on every rail in vias; leaving
 * the zone clears the flag again. Clicks are handled only when no solution is replaying, and each
 * one is logged with its time since WorldUpdater.start_time.
 */
using UnityEngine;

[System.Serializable]
public class Speedup : MonoBehaviour {
	
	public Railway_1x1[] vias;
	public float speed = -100f;
	private SolutionRecorder solutionRecorder;

	// Use this for initialization
	public new void Start () {
		setAceleracion(false);
		high.setDisabled();
		solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
	}
	
	// Update is called once per frame
	public new void Update () {
	}

	private bool hay_train = false;

	public HighlightPlane high;

	public new void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			high.setEnabled();
			hay_train = true;
		}
	}
	
	public new void OnTriggerExit(Collider other) {
		if (other.tag == "Player") {
			high.setDisabled();
			hay_train = false;
			setAceleracion(false);
		}
	}

	public new void OnMouseUp() {
		if(!solutionRecorder.IsPlayingSolution()){
			DoOnMouseUp();
			solutionRecorder.AddClick(gameObject.name, transform.position, Time.realtimeSinceStartup-WorldUpdater.start_time);
		}
	}
	
	/// <summary>
	/// Applies the click without recording it. With no train inside, it only shows the error
	/// highlight and counts nothing.
	/// </summary>
	public new void DoOnMouseUp() {
		if (hay_train) {
			WorldUpdater.num_clicks++;	
			setAceleracion(true);
			high.setClick();
		} else high.setError();
	}

	public new void setAceleracion (bool fr) {
		int i;
		for (i=0; i<vias.Length; i++) {
			vias[i].frenando = fr;
			vias[i].velocidadFrenado = speed;
		}
	}

}
