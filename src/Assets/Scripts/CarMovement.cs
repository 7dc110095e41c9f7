using System;
using UnityEngine;

// A car (tagged "car") drives and crashes as a locomotive does, on CarWheelsMove points;
// it holds still while its bumper touches another car.
[Serializable]
public class CarMovement : TrainMovement
{
	private Parachoques parachoques;
	
	public new void Start()
	{
		base.Start();
		parachoques = GetComponentInChildren<Parachoques>();
	}
	
	public new void FixedUpdate()
	{
		// A car that is not derailed stops dead while its bumper touches another car and skips the
		// base movement. A derailed car keeps moving through the base.
		if(descarrilado == 0 && parachoques.chocando)
		{
			vel_act = 0;
			return;
		}
		base.FixedUpdate();
	}
}
