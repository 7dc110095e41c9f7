using UnityEngine;

[System.Serializable]
public class Speedup_indicator : MonoBehaviour {
	public Texture[] textures;
	private int current = 0;

	// Use this for initialization
	public new void Start () {
	}
	
	// Update is called once per frame
	public new void Update () {
		// Frame index advances 12 times per real second, ignoring timeScale; e.g. 2.5 s gives
		// floor(30) % textures.Length.
		int current_frame = (int)(Mathf.Floor (Time.realtimeSinceStartup * 12) % textures.Length);
		// Only touch the material when the frame actually changes.
		if(current_frame!=current) {
			renderer.material.SetTexture ("_MainTex", textures[current_frame]);
			current=current_frame;
		}
	}
}
