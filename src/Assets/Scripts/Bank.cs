using UnityEngine;

// A bank by the rails (its rails: children tagged "via"): clicked while a train is on them, it pays its coins once.
[System.Serializable]
public class Bank : MonoBehaviour {

	public int coins = 100;
	private HighlightPlane high;
	private bool pagado = false;
	private SolutionRecorder solutionRecorder;

	public virtual void Start () {
		// Start needs a child "hilight_plane" and a "Main Camera" object holding a
		// SolutionRecorder; without either it throws.
		high = transform.Find("hilight_plane").GetComponent<HighlightPlane>();
		solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
	}

	private bool hayTren () {
		foreach (Transform child in transform)
			if (child.tag == "via" && child.GetComponent<Railway>().getTrain() != null) return true;
		return false;
	}

	public virtual void OnMouseUp () {
		// Only live clicks act and are recorded, with their time measured from the level's
		// start_time.
		if (!solutionRecorder.IsPlayingSolution()) {
			DoOnMouseUp();
			solutionRecorder.AddClick(gameObject.name, transform.position, Time.realtimeSinceStartup - WorldUpdater.start_time);
		}
	}

	public virtual void DoOnMouseUp () {
		// Pays at most once, and only while one of its rails has a train. Only a paying click is
		// counted; any other click flashes the error highlight.
		if (!pagado && hayTren()) {
			pagado = true;
			WorldUpdater.num_clicks++;
			LevelSelection.coins_manager.AwardPoints(coins);
			GetComponentInChildren<CoinsAnim>().PlayClink();
			high.setClick();
			high.setDisabled();
		} else high.setError();
	}
}
