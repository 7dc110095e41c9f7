/*
 * A 2x2 curve piece. Start reads the yaw, places the curve centre 7.5 units away on a diagonal and
 * registers the four cells of its block in ViasIndex. Each wheel entering gets track type 2 with
 * that centre and yaw, and type 0 on exit.
 */
using System;
using UnityEngine;

[Serializable]
public class Railway_2x2_curve : Railway
{
	/// <summary>
	/// Public, but Start overwrites all three values, so anything set in the inspector is replaced.
	/// </summary>
	public float ang;
	public float cx;
	public float cz;
	
	public void Start()
	{
		int i;
		int j;
		int k;
		ang = transform.rotation.ToEulerAngles().y;
		// With ang = 0 the centre is about (x + 5.3, z + 5.3), the same formula the type 1 switch
		// uses.
		cx = transform.position.x - 7.5f * Mathf.Cos(Mathf.PI/4 - ang + Mathf.PI);
		cz = transform.position.z - 7.5f * Mathf.Sin(Mathf.PI/4 - ang + Mathf.PI);
		// Offset by 2.5 to reach the lower-left cell of the 2x2 block.
		i = ((int)Mathf.Round((transform.position.x - 2.5f) / 5));
		j = ((int)Mathf.Round((transform.position.z - 2.5f) / 5));
		k = ((int)Mathf.Round(transform.position.y / 11));
		ViasIndex.getInstance().addViaIndex(i,k,j,this);
		ViasIndex.getInstance().addViaIndex(i + 1,k,j,this);
		ViasIndex.getInstance().addViaIndex(i + 1,k,j + 1,this);
		ViasIndex.getInstance().addViaIndex(i,k,j + 1,this);
	}
	
	public override void OnTriggerEnterNew(GameObject other)
	{
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<TrainWheelsMove>();
			script.setTipoVia(2,(transform.rotation * Vector3.right),cx,cz,ang,false);
		}
	}
	
	public override void OnTriggerExitNew(GameObject other)
	{
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<TrainWheelsMove>();
			script.setTipoVia(0,(transform.rotation * Vector3.right),cx,cz,ang,false);
		}
	}
}
