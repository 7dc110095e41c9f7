using System;
using UnityEngine;

// The wheels of a car: the maths of TrainWheelsMove on the road grid instead of the rail grid.
[Serializable]
public class CarWheelsMove : TrainWheelsMove
{
	private Road currentRoad = null;
	private int currentRoadX = -1000000;
	private int currentRoadZ = -1000000;
	
	// a straight road is 2x2 cells, 10 units long: the 10-unit straight of the wheel maths (type 4);
	// Road_curve's arc is the quarter after the rail curve's (type 6), its centre line 5 + 5*sqrt(2) from the centre it hands in
	public override void setTipoVia(int tipo, Vector3 dir, float cx0, float cz0, float ang0, bool freno)
	{
		if(tipo == 2)
			radius = 5 + 5 * Mathf.Sqrt(2);
		// Road types 1 and 2 become wheel types 4 and 6. Any other type, such as 0 on leaving a
		// road, passes through unchanged.
		base.setTipoVia(tipo == 1 ? 4 : tipo == 2 ? 6 : tipo, dir, cx0, cz0, ang0, freno);
	}
	
	public override void Update()
	{
		// Roads sit on a 5-unit grid with no level index: x = 12.6 gives round(2.52) = 3.
		int x = (int)Mathf.Round(transform.position.x / 5);
		int z = (int)Mathf.Round(transform.position.z / 5);
		// The road is looked up only when the cell changes. The far-off starting values make the
		// first Update always look it up.
		if(x != currentRoadX || z != currentRoadZ)
		{
			Road road = ViasIndex.getInstance().checkRoadIndex(x, z, transform.gameObject, currentRoad);
			if(road != currentRoad)
			{
				currentRoad = road;
				currentRoadX = x;
				currentRoadZ = z;
			}
			// No road under the wheel derails the car.
			if(currentRoad == null)
				descarrilar = true;
		}
	}
}
