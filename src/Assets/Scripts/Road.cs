using System;
using UnityEngine;

[Serializable]
public abstract class Road : MonoBehaviour
{
	/// <summary>
	/// Hooks for road pieces, doing nothing by default. Unlike Railway, getTrain answers a
	/// CarMovement.
	/// </summary>
	public virtual void Start()
	{
	}
	
	public virtual void OnTriggerEnterNew(GameObject other)
	{
	}
	
	public virtual void OnTriggerExitNew(GameObject other)
	{
	}
	
	public virtual void setSemaforo(Semaforo s)
	{
	}
	
	public virtual void OnMouseUp()
	{
	}
	
	public virtual void setFrenando(bool fr)
	{
	}
	
	public virtual CarMovement getTrain()
	{
		return null;
	}
}
