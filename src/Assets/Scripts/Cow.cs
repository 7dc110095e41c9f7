/*
 * Controls a cow whose idle animations start at random phases. moverseunpoquito can walk it along
 * x in an iTween loop. blow launches it under gravity, and from then on Update keeps its shadow on
 * the ground beneath the body.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Cow : MonoBehaviour {

	public bool ha_cantado = false;

	public Cow() {
	}

	public virtual void Start() {
		// A random normalized time puts each cow's animations at a different phase, so cows don't
		// loop in step.
		foreach (AnimationState state in animation) {
			state.normalizedTime = UnityEngine.Random.value;
		}
	}

	public virtual void cantar() {
	}

	public virtual void moverseunpoquito() {
		Hashtable hash = new Hashtable();
		hash.Add("x", transform.position.x + 10);
		hash.Add("y", transform.position.y);
		hash.Add("z", transform.position.z);
		hash.Add("speed", 1);
		hash.Add("axis", "y");
		hash.Add("delay", 1);
		hash.Add("orienttopath", true);
		// Naming this method as the completion callback repeats it forever, with each leg moving
		// 10 units further along x after a one-second delay.
		hash.Add("oncomplete", "moverseunpoquito");
		iTween.MoveTo(this.gameObject, hash);
	}

	public virtual void blow(Vector3 v) {
		rigidbody.useGravity = true;
		rigidbody.velocity = v;
	}

	public virtual void Update() {
		// useGravity serves as the flag that blow sets. Until then, the shadow stays where it is.
		if (rigidbody.useGravity) {
			float x = this.transform.FindChild("cow_fuf_unfold3d").position.x;
			Vector3 shadowPos = this.transform.FindChild("cowshadow").position;
			shadowPos.x = x;
			this.transform.FindChild("cowshadow").position = shadowPos;
			float z = this.transform.FindChild("cow_fuf_unfold3d").position.z;
			shadowPos = this.transform.FindChild("cowshadow").position;
			shadowPos.z = z;
			this.transform.FindChild("cowshadow").position = shadowPos;
			shadowPos = this.transform.FindChild("cowshadow").position;
			shadowPos.y = 0.1f;
			this.transform.FindChild("cowshadow").position = shadowPos;
		}
	}
}
