/*
 * Plays a clink at the object's position, using one clip that the first Start to run loads into a
 * static field shared by every instance.
 */
using UnityEngine;

[System.Serializable]
public class CoinsAnim : MonoBehaviour {

	[System.NonSerialized]
	private static AudioClip clink_clip;

	public CoinsAnim() {
	}

	public virtual void Start() {
		if (clink_clip == null) clink_clip = (AudioClip)Resources.Load("Audio/Rails/Rail banco", typeof(AudioClip));
	}

	public virtual void PlayClink() {
		AudioSource.PlayClipAtPoint(clink_clip, transform.position);
	}
}
