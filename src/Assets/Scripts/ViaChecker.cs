/*
 * Rounds the object's x and z position to grid indices of 5 units at start.
 */
using System;
using UnityEngine;
[Serializable]
public class ViaChecker : MonoBehaviour
{
	public virtual void Start (){
		int tmpx =((int)Mathf.Round(transform.position.x/5));
		int tmpz =((int)Mathf.Round(transform.position.z/5));
	}
	public virtual void Main (){
	}
}
