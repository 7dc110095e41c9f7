/*
 * Cycles the renderer's main texture through textures while the OBB preference is 0. Each Update
 * queues LoopTexture, whose CancelInvoke drops the queued pile, giving about one step per
 * waitTime.
 */
using UnityEngine;

[System.Serializable]
public class TextureLoop : MonoBehaviour {

	public float waitTime = 0.5f;
	public Texture2D[] textures; 
	int i = 0; 
	int OBB = 0;
	
	// Update is called once per frame
	public new void Update () {
		OBB = PlayerPrefs.GetInt("OBB");
		if(OBB == 0)
		{
			Invoke("LoopTexture", waitTime); 
		}
	}
	
	public void LoopTexture() 
	{ 
		renderer.material.mainTexture = textures[i]; 
		if (i < (textures.Length - 1)) i++; 
		else i = 0; 
		CancelInvoke("LoopTexture");
	}
}
