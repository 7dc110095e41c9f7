/*
 * A one-cell straight track piece. Start registers it in ViasIndex at its grid cell. A wheel
 * entering gets track type 1 with this piece's direction, position, yaw, braking state, braking
 * speed and colour, and on exit it is reset to type 0 with colour 0. The wheel whose tipo_rueda is
 * 0 is remembered, so setFrenando can brake a train already on the piece and getTrain can return
 * it. A click is passed on to the attached Semaforo, if one is set.
 */
using System;
using UnityEngine;

[Serializable]
public class Railway_1x1 : Railway
{
	public GameObject bola;
	public bool frenando;
	public float velocidadFrenado = 1.0f;
	public int color;
	private TrainWheelsMove currentTrainWheel;
	private Semaforo semaf;
	private bool is_semaforo;
	
	public void Start()
	{
		int i;
		int j;
		int k;
		currentTrainWheel = null;
		// Cells are 5 units in x and z and levels 11 units in y; for example, position (12, 22,
		// -7) gives i = 2, k = 2, j = -1. The level index is passed second.
		i = ((int)Mathf.Round(transform.position.x / 5));
		j = ((int)Mathf.Round(transform.position.z / 5));
		k = ((int)Mathf.Round(transform.position.y / 11));
		ViasIndex.getInstance().addViaIndex(i,k,j,this);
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
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<TrainWheelsMove>();
			// ToEulerAngles returns the yaw in radians.
			script.setTipoVia(1,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,frenando);
			script.setFrenadoVelocidad(velocidadFrenado);
			script.color_via = color;
			if(is_semaforo)
			{
				script.is_semaf = true;
				// is_rocks is set only when the piece sits under a parent named "Railway_rocks".
				if(transform.parent.name == "Railway_rocks")
					script.is_rocks = true;
			}
			// There is a single slot, so a second tipo_rueda 0 wheel entering replaces the first.
			if(script.tipo_rueda == 0)
				currentTrainWheel = script;
		}
	}
	
	public override void OnTriggerExitNew(GameObject other)
	{
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<TrainWheelsMove>();
			script.setTipoVia(0,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,frenando);
			script.color_via = 0;
			// Any tipo_rueda 0 wheel leaving clears the slot, even if it is not the one stored.
			if(script.tipo_rueda == 0)
				currentTrainWheel = null;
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
		// Passes the new braking state straight to a wheel already on the piece, because
		// setTipoVia only gives it the braking state on entry.
		if(currentTrainWheel != null)
		{
			currentTrainWheel.frenando = fr;
			currentTrainWheel.setFrenadoVelocidad(velocidadFrenado);
		}
	}
	
	public override TrainMovement getTrain()
	{
		if(currentTrainWheel != null)
		{
			return currentTrainWheel.transform.parent.GetComponent<TrainMovement>();
		}
		return null;
	}
}
