/*
 * A 2x2 road piece for cars, registered at four cells in the road index, which has no level. A
 * wheel entering gets track type 1 with this piece's direction, position, yaw, braking state,
 * braking speed and colour, and is marked when a Semaforo is attached. On exit it is reset to type
 * 0 with colour 0. Two slots hold the tipo_rueda 0 wheels so that setFrenando can reach two cars
 * and getTrain can return one. A click is passed on to the Semaforo.
 */
using System;
using UnityEngine;

[Serializable]
public class Road_01 : Road
{
	public bool frenando;
	public float velocidadFrenado = 1.0f;
	public int color;
	private CarWheelsMove currentTrainWheel1;
	private CarWheelsMove currentTrainWheel2;
	private Semaforo semaf;
	private bool is_semaforo;
	
	public void Start()
	{
		int i;
		int j;
		currentTrainWheel1 = null;
		currentTrainWheel2 = null;
		// Offset by 2.5 to reach the lower-left cell of the 2x2 block.
		i = ((int)Mathf.Round((transform.position.x - 2.5f) / 5));
		j = ((int)Mathf.Round((transform.position.z - 2.5f) / 5));
		ViasIndex.getInstance().addRoadIndex(i,j,this);
		ViasIndex.getInstance().addRoadIndex(i + 1,j,this);
		ViasIndex.getInstance().addRoadIndex(i + 1,j + 1,this);
		ViasIndex.getInstance().addRoadIndex(i,j + 1,this);
	}
	
	public override void setSemaforo(Semaforo s)
	{
		semaf = s;
		is_semaforo = true;
	}
	
	public void Update()
	{
	}
	
	public override void OnTriggerEnterNew(GameObject other)
	{
		CarWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<CarWheelsMove>();
			script.setTipoVia(1,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,frenando);
			script.setFrenadoVelocidad(velocidadFrenado);
			script.color_via = color;
			if(is_semaforo)
				script.is_semaf = true;
			if(script.tipo_rueda == 0)
			{
				// The first wheel fills slot 1. Later wheels go to slot 2 while slot 1 is taken,
				// so a third wheel replaces the second.
				if(currentTrainWheel1 != null)
					currentTrainWheel2 = script;
				else
					currentTrainWheel1 = script;
			}
		}
	}
	
	public override void OnTriggerExitNew(GameObject other)
	{
		CarWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<CarWheelsMove>();
			script.setTipoVia(0,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,frenando);
			script.color_via = 0;
			if(script.tipo_rueda == 0)
			{
				// Clears only the slot holding this exact wheel; a wheel in neither slot changes
				// nothing.
				if(currentTrainWheel1 != null && currentTrainWheel1 == script)
					currentTrainWheel1 = null;
				else if(currentTrainWheel2 != null && currentTrainWheel2 == script)
					currentTrainWheel2 = null;
			}
		}
	}
	
	public override void OnMouseUp()
	{
		if(semaf != null)
			semaf.changeSemaforo();
	}
	
	public override void setFrenando(bool fr)
	{
		frenando = fr;
		// Each filled slot gets the new braking state, because a wheel only receives braking on
		// entry.
		if(currentTrainWheel1 != null)
		{
			currentTrainWheel1.frenando = fr;
			currentTrainWheel1.setFrenadoVelocidad(velocidadFrenado);
		}
		if(currentTrainWheel2 != null)
		{
			currentTrainWheel2.frenando = fr;
			currentTrainWheel2.setFrenadoVelocidad(velocidadFrenado);
		}
	}
	
	public override CarMovement getTrain()
	{
		// Slot 1 is checked first, so its car is returned when both slots are filled.
		if(currentTrainWheel1 != null)
		{
			return currentTrainWheel1.transform.parent.GetComponent<CarMovement>();
		}
		else if(currentTrainWheel2 != null)
		{
			return currentTrainWheel2.transform.parent.GetComponent<CarMovement>();
		}
		return null;
	}
}
