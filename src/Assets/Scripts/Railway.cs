using System;
using UnityEngine;

[Serializable]
public abstract class Railway : MonoBehaviour
{
	/// <summary>
	/// Every hook does nothing here, so a piece overrides only what it uses. getTrain answers null
	/// for pieces that track no train.
	/// </summary>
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
	
	public virtual TrainMovement getTrain()
	{
		return null;
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public virtual void changeState()
	{
	}
	
	public virtual void setPalanca(GameObject pal)
	{
	}
}
