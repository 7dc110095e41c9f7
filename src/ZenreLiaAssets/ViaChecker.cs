using System;
using UnityEngine;
using UnityScript.Lang;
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
