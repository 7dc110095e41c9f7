/*
 * Moves one wheel set along rail tiles. Update finds the tile under it through ViasIndex and flags
 * a derail when there is none. setTipoVia takes a tile's type, center and angle, snaps the angle
 * and sets sentido and distance from the wheel's position; curves also snap the wheel onto their
 * arc. Each frame moveNextPoint advances distance, and calculateNextPoint turns it into a point on
 * a straight, a quarter arc or a point path. setOtherWheels must link the paired wheel before a
 * straight tile is set.
 */
using UnityEngine;
using System;

[Serializable]
public class TrainWheelsMove : MonoBehaviour{
	public int tipo_rueda;
	private int tipo_via;
	private float distance;
	/// <summary>
	/// Arc radius of turn tiles; a quarter turn is about 12.33 units long.
	/// </summary>
	protected float radius = 7.85f;
	private float cx;
	private float cy;
	private float cz;
	private float ang;
	private float last_vx;
	private float last_vz;
	public bool descarrilar;
	public int sentido;
	public float nextx;
	public float nexty;
	public float nextz;
	public float lastx;
	public float lastz;
	public bool frenando;
	public bool estacion_equibocada;
	public float frenado_velocidad = 1;
	private TrainWheelsMove other_wheels;
	public Vector3 result;
	private Vector2 other;
	private Vector2 s0;
	private Vector2 s1;
	private bool starting = true;
	public int color_via;
	public bool is_semaf;
	public bool is_rocks;
	private Railway currentVia = null;
	/// <summary>
	/// Sentinel cell, so the first Update always queries the index.
	/// </summary>
	private int currentViaX = -1000000;
	private int currentViaZ = -1000000;
	private Vector3[] points;
	private float points_length;
	public virtual void setOtherWheels (TrainWheelsMove other) {
		other_wheels = other;
	}
	public virtual void Start (){
		result = new Vector3();
		s0 = new Vector2();
		s1 = new Vector2();
		other = new Vector2();
		starting = true;
		result.y = transform.position.y;
		updatepos();
	}
	public virtual void setPoints (Vector3[] p){
		points = p;
		points_length = iTween.PathLength(points);
	}
	public virtual void Update (){
		// Cells are round(x/5), round(z/5), e.g. x 12.4 gives 2; the stored cell changes only when
		// the lookup returns another rail.
		if( (Mathf.Round(transform.position.x / 5) != currentViaX) || (Mathf.Round(transform.position.z / 5) != currentViaZ)){
			Railway via = ViasIndex.getInstance().checkViaIndex((int)Mathf.Round(transform.position.x / 5), (int)Mathf.Round(transform.position.y / 11), (int)Mathf.Round(transform.position.z / 5), transform.gameObject, currentVia);
			if(via != currentVia){
				currentVia = via;
				currentViaX = (int)Mathf.Round(transform.position.x / 5);
				currentViaZ = (int)Mathf.Round(transform.position.z / 5);
			}
			if(currentVia == null){
				descarrilar = true;
			}
		}
	}
	public virtual void updatepos (){
		float margenH = 4.4f;
		// Snaps height to the 11-unit levels: y 15.6 gives 11.2, rounds to 11, back to 15.4.
		nexty = roundHeight(transform.position.y-margenH)+margenH;
		nextx= transform.position.x;
		nextz= transform.position.z;
		lastx = nextx;
		lastz = nextz;
	}
	public virtual float roundHeight (float input ){
		return 11 * Mathf.Round(input / 11);
	}
	public virtual void calculateNextPoint (float vel_act ,int sentido ){
		float new_distance = 0;
		float via_straight_extend = 2.5f;
		float new_angle = 0;
		if((tipo_via == 1) || (tipo_via == 4)){
			if(tipo_via == 4) via_straight_extend = 5;
			// Previews distance plus this frame's step without storing it: cx 10, extend 2.5,
			// sentido 1, distance 1 and step 1 give x 9.5.
			new_distance = distance + vel_act * Time.deltaTime;
			if(ang == 0){
				if(sentido != 0){
					result.x = (cx - via_straight_extend) + new_distance;
					result.z = cz;
				}else{
					result.x = (cx + via_straight_extend) - new_distance;
					result.z = cz;
				}
			}else{
				if(sentido != 0){
					result.x = cx;
					result.z = (cz - via_straight_extend) + new_distance;
				}else{
					result.x = cx;
					result.z = (cz + via_straight_extend) - new_distance;
				}
			}
			
		}else if(tipo_via == 7){
			new_distance = distance + vel_act * Time.deltaTime;
			// Path fraction, reversed for sentido 1 and clamped: length 20 and distance 5 give
			// 0.25, or 0.75; only this case changes result.y.
			var normalized = new_distance / points_length;
			if(sentido == 1) normalized = 1 - normalized;
			if(normalized < 0) normalized = 0; else if(normalized > 1) normalized = 1;			
			result = iTween.PointOnPath(points, normalized);						
		}else if(tipo_via == 2){
			new_distance = distance + vel_act * Time.deltaTime;
			// Arc length over radius is the angle; sentido 1 measures from the other end of the
			// quarter turn.
			new_angle = new_distance / radius;
			if(sentido == 1) 
				new_angle = Mathf.PI/2 - new_angle;			
			result.x = cx + radius * Mathf.Cos(new_angle + Mathf.PI - ang);
			result.z = cz + radius * Mathf.Sin(new_angle + Mathf.PI - ang);			
		}else if (tipo_via == 6){
			new_distance = distance + vel_act * Time.deltaTime;
			new_angle = new_distance / radius;
			if(sentido == 1) 
				new_angle = Mathf.PI/2 - new_angle;			
			result.x = cx + radius * Mathf.Cos(new_angle + Mathf.PI - ang + Mathf.PI/2);
			result.z = cz + radius * Mathf.Sin(new_angle + Mathf.PI - ang + Mathf.PI/2);						
		}
	}
	public virtual void moveNextPoint(float vel_act){
		float deltaspace = vel_act * Time.deltaTime;
		// Off any rail the wheel coasts on the last stored velocity.
		if(tipo_via == 0){
			nextx += last_vx * Time.deltaTime;
			nextz += last_vz * Time.deltaTime;
			return;
		}
		last_vx = nextx;	//backup para comprobar puntos cruce
		last_vz = nextz;

		if(tipo_rueda == 0){
			calculateNextPoint(vel_act, sentido);
		}else{
			calculateNextPoint(vel_act, sentido);
		}
		nextx = result.x;
		nexty = result.y;
		nextz = result.z;
		
		distance += deltaspace;
		
		// last_vx held the previous position; dividing by twice the frame time turns 0.2 units in
		// 0.1 s into 1.0.
		last_vx = (nextx-last_vx)/(Time.deltaTime*2);
		last_vz = (nextz-last_vz)/(Time.deltaTime*2);
	}
	public virtual void setFrenadoVelocidad (float vel ){
		frenado_velocidad = vel;
	}
	//No cambia ni cargar marcha ni velocidad_maxima (respetar las obtenidas en el punto de parada).
	public virtual void setTipoVia (int tipo , Vector3 dir , float cx0 , float cz0 , float ang0 , bool freno ){
		// Entering a tile clears semaphore and rock flags; braking restores frenado_velocidad to
		// 1.
		is_semaf= false;			
		is_rocks=false;
		frenando = freno;
		if (frenando==true)frenado_velocidad=1;
		cx=cx0;
		cz=cz0;
		if (tipo!=3){
			ang=ang0;
		}
		else {
			ang0=ang;
			tipo=1;
		}
				
		tipo_via = tipo;
		float sx;
		float sz;
		float tx;
		float tz;
		float d;
		float d2;
		Vector3 rdir;
		Vector3 wdir;
		float c;
		float via_straight_extend = 2.5f;
		
		//redondear ángulo
		ang=Mathf.Round(ang/(Mathf.PI/2))*(Mathf.PI/2);
		
		if((tipo_via == 1) || (tipo_via == 3) || (tipo_via == 4))//Straight rail
		{
			// Remainders below 0.2, negatives included, give an x-aligned rail; the rest run along
			// z.
			ang = ang%Mathf.PI;
			if(ang < 0.2f)
				ang = 0;
			
			if(tipo_via == 4) via_straight_extend = 5;	//semaphore
			else if (tipo_via == 3) tipo_via = 1;		//join
			
			if(ang > 0){
				sx = cx;
				sz = cz - via_straight_extend;
				tx = cx;
				tz = cz + via_straight_extend;

			}
			else{
				sx = cx - via_straight_extend;
				sz = cz;
				tx = cx + via_straight_extend;
				tz = cz;
			}
			
			d = Vector2.Distance(new Vector2(sx, sz), new Vector2(nextx, nextz));	//distancia que hay desde el extremo final de la via rerpesentada a la wheel
			d2 = Vector2.Distance(new Vector2(tx, tz), new Vector2(nextx, nextz));
			rdir = new Vector3(tx - sx, 0, tz - sz);
			if(tipo_rueda == 0)	//d para wheel1
				wdir = new Vector3(nextx - other_wheels.nextx, 0, nextz - other_wheels.nextz);	//vector director de posicion de wheel0 a wheel1
			else
				wdir = new Vector3(other_wheels.nextx - nextx, 0, other_wheels.nextz - nextz); //vector director de posicion de wheel1 a wheel0
			c = Vector3.Dot(rdir, wdir);
			// The pair's heading, from the other wheel to the front, is tested against the rail's
			// start-to-end direction. If it agrees, the wheel runs from the start with sentido 1;
			// otherwise it runs from the far end.
			if(c >= 0){
				sentido = 1;	//distancia cuenta con la posicion inicial del raril recto
				distance = d;
			}else{
				sentido = 0;
				distance = d2;
			}

		}else if(tipo_via == 7)	//Bezier path
		{
			ang = ang%Mathf.PI;
			if(ang < 0.2f)
				ang = 0;

			via_straight_extend = 25;
			d = Vector2.Distance(new Vector2(points[0].x, points[0].z), new Vector2(nextx, nextz));	
			d2 = Vector2.Distance(new Vector2(points[points.Length - 1].x, points[points.Length - 1].z), new Vector2(nextx, nextz));
			// Nearer path end wins by straight-line distance; sentido 0 starts from points[0].
			if(d < d2){
				sentido = 0;
				distance = d;
			}else{
				sentido = 1;
				distance = d2;
			}
		}else if(tipo_via == 2){	//turn: Calcular si quedan del lado correcto
			
			sx = cx + radius * Mathf.Cos(Mathf.PI - this.ang);
			sz = cz + radius * Mathf.Sin(Mathf.PI - this.ang);
			
			tx = cx + radius * Mathf.Cos((3*Mathf.PI / 2) - this.ang);
			tz = cz + radius * Mathf.Sin((3*Mathf.PI / 2) - this.ang);
			
			float la = Mathf.Atan2(sz - cz, sx - cx);
			float lao = Mathf.Atan2(tz - cz, tx - cx);
			float lw = Mathf.Atan2(nextz - cz, nextx - cx);
			
			// Unwraps so lao and lw are at or past la: with ang 0, la is π and lao 3π/2. A wheel
			// at π+0.1 gives d 0.785 and takes sentido 0.
			if(lao < la) lao += (Mathf.PI * 2);
			if(lw < la) lw += (Mathf.PI * 2);

			la = Mathf.Abs(lw - la);
			lao = Mathf.Abs(lw - lao);
			
			d = radius * la;
			d2 = radius * lao;
			
			if(d < d2){
				sentido = 0;
				distance = d;
			}else{
				sentido = 1;
				distance = d2;
			}		
			
			
			// Puts the wheel exactly on the arc with calculateNextPoint's formula.
			lw = distance / radius; 
			if(sentido == 1) 
				lw = Mathf.PI/2 - lw;
			
			nextx = cx + radius * Mathf.Cos(lw + Mathf.PI - this.ang);
			nextz = cz + radius * Mathf.Sin(lw + Mathf.PI - this.ang);
		}
		else if (tipo_via == 6){//turn: Calcular si quedan del lado correcto
			
			// Same as type 2 with the arc turned a further quarter.
			sx = cx + radius * Mathf.Cos(Mathf.PI - this.ang + Mathf.PI/2);
			sz = cz + radius * Mathf.Sin(Mathf.PI - this.ang + Mathf.PI/2);
			
			tx = cx + radius * Mathf.Cos((3*Mathf.PI / 2) - this.ang + Mathf.PI/2);
			tz = cz + radius * Mathf.Sin((3*Mathf.PI / 2) - this.ang + Mathf.PI/2);
			
			float la = Mathf.Atan2(sz - cz, sx - cx);
			float lao = Mathf.Atan2(tz - cz, tx - cx);
			float lw = Mathf.Atan2(nextz - cz, nextx - cx);
		
			
			if(lao < la) lao += (Mathf.PI * 2);
			if(lw < la) lw += (Mathf.PI * 2);

			la = Mathf.Abs(lw - la);
			lao = Mathf.Abs(lw - lao);
			
			d = radius * la;
			d2 = radius * lao;
			
			if(d < d2){
				sentido = 0;
				distance = d;
			}else{
				sentido = 1;
				distance = d2;
			}		
			
			
			lw = distance / radius; 
			if(sentido == 1) 
				lw = Mathf.PI/2 - lw;
			
			nextx = cx + radius * Mathf.Cos(lw + Mathf.PI - this.ang + Mathf.PI/2);
			nextz = cz + radius * Mathf.Sin(lw + Mathf.PI - this.ang + Mathf.PI/2);
		}
	}
	//Normaliza ang en [0, 2*Math.PI)
	public virtual float normalizarAngulo (float ang ){
		// Raises negatives only: -π/2 becomes 3π/2.
		while(ang < 0)
			ang += Mathf.PI * 2;
		return ang;
	}
	public virtual void Main (){
	}
}
