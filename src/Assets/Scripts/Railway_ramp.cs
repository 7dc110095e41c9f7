/*
 * A ramp that drops one level. Start registers the cells it covers on its own level and on the
 * level below. It then builds a 26-point path: flat at the upper height, a straight drop of 11
 * units, then flat at the lower height. A wheel entering gets this path through setPoints, then
 * track type 7; exit resets it to type 0.
 */
using System;
using UnityEngine;

[Serializable]
public class Railway_ramp : Railway
{
	public float ang;
	public GameObject bola;
	private Vector3[] points;
	
	public void Start()
	{
		int ix;
		int iz;
		int iy;
		int k;
		int l;
		float flatPoints;
		float step;
		ang = transform.rotation.ToEulerAngles().y;
		ix = ((int)Mathf.Round(transform.position.x / 5));
		iz = ((int)Mathf.Round(transform.position.z / 5));
		iy = ((int)Mathf.Round(transform.position.y / 11));
		k = 0;
		// Walks five cells along (cos ang, -sin ang): cells 0 to 3 go on level iy and cells 3 and
		// 4 on iy - 1, so cell 3 is on both. For ang = 0 these are ix..ix+3 on the upper level and
		// ix+3, ix+4 on the lower.
		while(k < 5)
		{
			if(k < 4)
				ViasIndex.getInstance().addViaIndex(((int)Mathf.Round(ix + k * Mathf.Cos(ang))),iy,((int)Mathf.Round(iz - k * Mathf.Sin(ang))),this);
			if(k >= 3)
				ViasIndex.getInstance().addViaIndex(((int)Mathf.Round(ix + k * Mathf.Cos(ang))),iy - 1,((int)Mathf.Round(iz - k * Mathf.Sin(ang))),this);
			k++;
		}
		flatPoints = 4;
		float numPoints = 25;
		float heightOffset = 4;
		// 26 entries: 25 filled in the loop and the end point added after it.
		points = new Vector3[((int)(numPoints + 1))];
		l = 0;
		while(l < numPoints)
		{
			if(l < flatPoints)
			{
				// Points are one unit apart along the track, starting 2.5 units behind the first
				// cell's centre; l from 0 to 3 stays 4 units above the upper level.
				points[l] = new Vector3(ix * 5 + (l - 2.5f) * Mathf.Cos(ang),iy * 11 + heightOffset,iz * 5 - (l - 2.5f) * Mathf.Sin(ang));
			}
			else if(l <= numPoints - flatPoints)
			{
				// For l from 4 to 21 the height drops by 11 * step / 17; l = 4 drops 0 and l = 21
				// drops the full 11, matching the lower flat part from l = 22 on.
				step = (l - flatPoints);
				points[l] = new Vector3(ix * 5 + (l - 2.5f) * Mathf.Cos(ang),iy * 11 - 11 * step / (numPoints - 2 * flatPoints) + heightOffset,iz * 5 - (l - 2.5f) * Mathf.Sin(ang));
			}
			else
			{
				points[l] = new Vector3(ix * 5 + (l - 2.5f) * Mathf.Cos(ang),(iy - 1) * 11 + heightOffset,iz * 5 - (l - 2.5f) * Mathf.Sin(ang));
			}
			l++;
		}
		points[(int)numPoints] = new Vector3(ix * 5 + (numPoints - 2.5f) * Mathf.Cos(ang),(iy - 1) * 11 + heightOffset,iz * 5 - (numPoints - 2.5f) * Mathf.Sin(ang));
	}
	
	public override void OnTriggerEnterNew(GameObject other)
	{
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			script = other.GetComponent<TrainWheelsMove>();
			// The path is set before the track type so the wheel has the points when type 7 takes
			// effect.
			script.setPoints(points);
			script.setTipoVia(7,(transform.rotation * Vector3.right),transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,false);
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
