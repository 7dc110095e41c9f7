/*
 * When a Player-tagged object touches this portal, its TrainMovement is sent by jump to the linked
 * remote_portal's position, raised by a fixed height, with the remote portal's yaw plus 90.
 */
using System;
using UnityEngine;

[Serializable]
public class Portal : MonoBehaviour
{
	public Portal remote_portal;
	
	public void Start()
	{
	}
	
	public void Update()
	{
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			// A portal with no link does nothing.
			if(remote_portal == null)
				return;
			TrainMovement script;
			script = other.gameObject.GetComponent<TrainMovement>();
			// Uses eulerAngles, so the yaw and the + 90 are in degrees.
			script.jump(new Vector3(remote_portal.gameObject.transform.position.x,remote_portal.gameObject.transform.position.y + 4.05788f,remote_portal.gameObject.transform.position.z),remote_portal.gameObject.transform.rotation.eulerAngles.y + 90);
		}
	}
}
