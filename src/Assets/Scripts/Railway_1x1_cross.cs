/*
 * A one-cell crossing piece. Start registers it at its rounded grid cell. A wheel entering gets
 * track type 3 with this piece's direction, position and yaw and braking off, and type 0 on exit.
 * It stores no wheel, so it cannot brake or report a train.
 */
using System;
using UnityEngine;

[Serializable]
public class Railway_1x1_cross : Railway
{
	private TrainMovement mov;
	
	public void Start()
	{
		int i;
		int j;
		int k;
		// Same grid as the straight piece: 5 units per cell in x and z, 11 per level in y.
		i = ((int)Mathf.Round(transform.position.x / 5));
		j = ((int)Mathf.Round(transform.position.z / 5));
		k = ((int)Mathf.Round(transform.position.y / 11));
		ViasIndex.getInstance().addViaIndex(i,k,j,this);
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
			script.setTipoVia(3,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,false);
		}
	}
	
	public override void OnTriggerExitNew(GameObject other)
	{
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<TrainWheelsMove>();
			script.setTipoVia(0,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,false);
		}
	}
}
