using System;
using UnityEngine;

[Serializable]
public class Parachoques : MonoBehaviour
{
	public bool chocando;
	
	public void Start()
	{
		chocando = false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "car")
			chocando = true;
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "car")
			chocando = false;
	}
}
