/*
 * Loads a sound clip once at start, then plays it at this object's position whenever a collider
 * named "TrainAudios" enters its trigger.
 */
using UnityEngine;

[System.Serializable]
public class InminentCollision : MonoBehaviour {
    AudioClip ding_clip;

    public virtual void Start() {
        this.ding_clip = (AudioClip)Resources.Load("Audio/pito", typeof(AudioClip));
    }

    public virtual void OnTriggerEnter(Collider other) {
        // Matches by exact object name, so a renamed or differently named collider plays nothing.
        if (other.name == "TrainAudios") AudioSource.PlayClipAtPoint(this.ding_clip, transform.position);
    }

    public virtual void Main() {
    }
}
