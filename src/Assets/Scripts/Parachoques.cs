/*
 * Reports whether any object tagged "car" is inside this trigger, counting enters and exits so
 * that chocando stays true until the last car leaves.
 */
using System;
using UnityEngine;

[Serializable]
public class Parachoques : MonoBehaviour
{
	public bool chocando;
	/// <summary>
	/// Number of cars currently inside; for example, two enter and one exits gives 1 &gt; 0, so
	/// chocando stays true.
	/// </summary>
	private int coches;
	
	public void Start()
	{
		chocando = false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "car")
			chocando = ++coches > 0;
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "car")
			chocando = --coches > 0;
	}
}
