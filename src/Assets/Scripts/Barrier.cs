using UnityEngine;

// A level-crossing barrier: a click closes or opens it; its roads brake while it is closed, so cars stop there.
[System.Serializable]
public class Barrier : MonoBehaviour {

	public Road_01[] vias;
	public bool cerrada = false;
	private HighlightPlane high;
	private SolutionRecorder solutionRecorder;

	public virtual void Start () {
		// Applies the inspector state at once, so a barrier placed closed brakes its roads from
		// the start.
		setFrenando(cerrada);
		high = transform.Find("hilight_plane").GetComponent<HighlightPlane>();
		solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
	}

	public virtual void OnMouseUp () {
		if (!solutionRecorder.IsPlayingSolution()) {
			DoOnMouseUp();
			solutionRecorder.AddClick(gameObject.name, transform.position, Time.realtimeSinceStartup - WorldUpdater.start_time);
		}
	}

	public virtual void DoOnMouseUp () {
		// Every click counts, whether it opens or closes the barrier.
		WorldUpdater.num_clicks++;
		cerrada = !cerrada;
		setFrenando(cerrada);
		high.setClick();
	}

	public virtual void setFrenando (bool fr) {
		// An empty vias array simply brakes nothing.
		for (int i = 0; i < vias.Length; i++)
			vias[i].setFrenando(fr);
	}
}
