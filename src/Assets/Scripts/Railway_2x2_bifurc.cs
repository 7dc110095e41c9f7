/*
 * A 2x2 track switch that sends wheels along either a curve or a straight path. Start works out,
 * from the yaw and tipo_bifurcacion, the reference points and angles given to wheels, chooses
 * which of two rail meshes is visible, and registers four grid cells (six for type 3) in
 * ViasIndex. On entry the current state picks the wheel's track type and reference point. A click
 * calls changeState, which flips the state and plays the track and lever animations only when
 * neither is playing and no train is on the switch. FixedUpdate turns the highlight back on when
 * those conditions hold again. setPalanca must run first, because palanca is used without a null
 * check.
 */
using System;
using UnityEngine;

[Serializable]
public class Railway_2x2_bifurc : Railway
{
	public int tipo_bifurcacion = 1;
	public GameObject bola;
	private float ang;
	private float cx;
	private float cz;
	private float ang1;
	private float ang2;
	private float cx1;
	private float cz1;
	private float cx2;
	private float cz2;
	private GameObject palanca;
	/// <summary>
	/// Defaults to 0, so the constructor starts every switch straight; Start then sets type 3 to
	/// the curve state.
	/// </summary>
	private int MODO_RECTA;
	private int MODO_CURVA = 1;
	private int state;
	/// <summary>
	/// Set when a wheel enters and cleared when one exits; while true, changeState refuses to
	/// switch.
	/// </summary>
	private bool hay_tren;
	/// <summary>
	/// Set by a switch or by a train entering. FixedUpdate clears it once the track is idle, at
	/// which point the highlight is turned back on.
	/// </summary>
	private bool animacion;
	private HighlightPlane high;
	
	public Railway_2x2_bifurc()
	{
		MODO_CURVA = 1;
		state = MODO_RECTA;
	}
	
	public void Start()
	{
		float quarter;
		int i;
		int j;
		int k;
		int rot;
		// The highlight plane is looked up two parents up under the child "hilight_plane".
		high = transform.parent.parent.transform.Find("hilight_plane").GetComponent<HighlightPlane>();
		ang = transform.rotation.ToEulerAngles().y;
		if(tipo_bifurcacion == 1)
		{
			// For type 1 the curve centre is 7.5 units from the piece along the angle pi/4 - ang +
			// pi. With ang = 0, cos and sin are both about -0.707, so cx ≈ x + 5.3 and cz ≈ z +
			// 5.3.
			cx = transform.position.x - 7.5f * Mathf.Cos(Mathf.PI/4 - ang + Mathf.PI);
			cz = transform.position.z - 7.5f * Mathf.Sin(Mathf.PI/4 - ang + Mathf.PI);
		}
		else if(tipo_bifurcacion == 2)
		{
			// For type 2 the angle is pi/4 - ang - pi/2. With ang = 0 this gives cx ≈ x - 5.3 and
			// cz ≈ z + 5.3.
			cx = transform.position.x - 7.5f * Mathf.Cos(Mathf.PI/4 - ang - Mathf.PI/2);
			cz = transform.position.z - 7.5f * Mathf.Sin(Mathf.PI/4 - ang - Mathf.PI/2);
		}
		else if(tipo_bifurcacion == 3)
		{
			// For type 3 two base points are set in the piece's local frame. The first gives cx2,
			// cz2 for the branch with angle ang + pi. The second overwrites cx, cz and gives cx1,
			// cz1 for the branch with angle ang. Exit later passes this second point.
			cx = transform.position.x + (-4.659f * Mathf.Sin(ang) - 0.154f * Mathf.Cos(ang));
			cz = transform.position.z + (-4.659f * Mathf.Cos(ang) + 0.154f * Mathf.Sin(ang));
			cx2 = cx - 7.5f * Mathf.Cos(Mathf.PI/4 - ang + Mathf.PI/2);
			cz2 = cz - 7.5f * Mathf.Sin(Mathf.PI/4 - ang + Mathf.PI/2);
			cx = transform.position.x + (0.34132f * Mathf.Sin(ang) - 0.154f * Mathf.Cos(ang));
			cz = transform.position.z + (0.34132f * Mathf.Cos(ang) + 0.154f * Mathf.Sin(ang));
			cx1 = cx - 7.5f * Mathf.Cos(Mathf.PI/4 - ang + Mathf.PI);
			cz1 = cz - 7.5f * Mathf.Sin(Mathf.PI/4 - ang + Mathf.PI);
			ang1 = ang;
			ang2 = ang + Mathf.PI;
		}
		// Mesh a is shown in the curve state and mesh b in the straight state.
		if(tipo_bifurcacion == 3)
		{
			transform.Find("railways_bifurc_a_01").renderer.active = true;
			transform.Find("railways_bifurc_b_01").renderer.active = false;
			state = MODO_CURVA;
		}
		else
		{
			transform.Find("railways_bifurc_a_01").renderer.active = false;
			transform.Find("railways_bifurc_b_01").renderer.active = true;
		}
		// Subtracting 2.5 before dividing by 5 gives the lower-left cell of the 2x2 block; for
		// example, x = 12.5 gives i = 2, so the block covers cells 2 and 3.
		i = ((int)Mathf.Round((transform.position.x - 2.5f) / 5));
		j = ((int)Mathf.Round((transform.position.z - 2.5f) / 5));
		k = ((int)Mathf.Round(transform.position.y / 11));
		// The yaw is rounded to whole quarter turns and reduced modulo 4; for example, ang = pi/2
		// gives rot = 1.
		quarter = ang / (Mathf.PI/2);
		rot = ((int)Mathf.Round(quarter));
		rot %= 4;
		ViasIndex.getInstance().addViaIndex(i,k,j,this);
		ViasIndex.getInstance().addViaIndex(i + 1,k,j,this);
		ViasIndex.getInstance().addViaIndex(i + 1,k,j + 1,this);
		ViasIndex.getInstance().addViaIndex(i,k,j + 1,this);
		// Type 3 also takes two cells beside the block, on the side that rot selects.
		if(tipo_bifurcacion == 3)
		{
			if(rot == 0)
			{
				ViasIndex.getInstance().addViaIndex(i,k,j - 1,this);
				ViasIndex.getInstance().addViaIndex(i + 1,k,j - 1,this);
			}
			else if(rot == 1)
			{
				ViasIndex.getInstance().addViaIndex(i - 1,k,j,this);
				ViasIndex.getInstance().addViaIndex(i - 1,k,j + 1,this);
			}
			else if(rot == 2)
			{
				ViasIndex.getInstance().addViaIndex(i,k,j + 2,this);
				ViasIndex.getInstance().addViaIndex(i + 1,k,j + 2,this);
			}
			else if(rot == 3)
			{
				ViasIndex.getInstance().addViaIndex(i + 2,k,j,this);
				ViasIndex.getInstance().addViaIndex(i + 2,k,j + 1,this);
			}
		}
	}
	
	public override void OnTriggerEnterNew(GameObject other)
	{
		int tipoVia;
		TrainWheelsMove script;
		tipoVia = 2;
		if(other.tag == "trainpoint")
		{
			hay_tren = true;
			// Entry disables the highlight and sets animacion, so FixedUpdate turns the highlight
			// back on after the train has left.
			animacion = true;
			high.setDisabled();
			script = other.GetComponent<TrainWheelsMove>();
			// Type 3: the curve state sends type 2 around cx1, cz1 with ang1, and the straight
			// state sends type 6 around cx2, cz2 with ang2.
			if(tipo_bifurcacion == 3)
			{
				if(state == MODO_CURVA)
					script.setTipoVia(2,(transform.rotation * Vector3.right),cx1,cz1,ang1,false);
				else
					script.setTipoVia(6,(transform.rotation * Vector3.right),cx2,cz2,ang2,false);
			}
			else
			{
				// Types 1 and 2 in the curve state both use cx, cz; type 1 sends track type 2 and
				// type 2 sends track type 6.
				if(state == MODO_CURVA)
				{
					tipoVia = 2;
					if(tipo_bifurcacion == 2)
						tipoVia = 6;
					script.setTipoVia(tipoVia,(transform.rotation * Vector3.right),cx,cz,ang,false);
				}
				else
				{
					// For the straight path the point sent is moved from the curve centre by 5
					// units along -ang (type 1) or pi - ang (type 2), and by 7.85 units along (sin
					// ang, cos ang). For type 1 with ang = 0 this gives nx = cx - 5, nz = cz -
					// 7.85.
					float nx;
					float nz;
					if(tipo_bifurcacion == 1)
					{
						nx = cx - Mathf.Cos(-ang) * 5 - 7.85f * Mathf.Sin(ang);
						nz = cz - Mathf.Sin(-ang) * 5 - 7.85f * Mathf.Cos(ang);
					}
					else
					{
						nx = cx - Mathf.Cos(Mathf.PI - ang) * 5 - 7.85f * Mathf.Sin(ang);
						nz = cz - Mathf.Sin(Mathf.PI - ang) * 5 - 7.85f * Mathf.Cos(ang);
					}
					script.setTipoVia(4,(transform.rotation * Vector3.right),nx,nz,ang,false);
				}
			}
		}
	}
	
	public override void OnTriggerExitNew(GameObject other)
	{
		TrainWheelsMove script;
		if(other.tag == "trainpoint")
		{
			hay_tren = false;
			script = other.GetComponent<TrainWheelsMove>();
			// Exit does not clear animacion, so the highlight comes back through FixedUpdate.
			script.setTipoVia(0,(transform.rotation * Vector3.right),cx,cz,ang,false);
		}
	}
	
	public override void FixedUpdate()
	{
		if(animacion && !transform.parent.animation.isPlaying && !palanca.animation.isPlaying && !hay_tren)
		{
			high.setEnabled();
			animacion = false;
		}
	}
	
	public override void OnMouseUp()
	{
		changeState();
	}
	
	public override void changeState()
	{
		int i;
		// Refused clicks only call setError; accepted ones are counted in WorldUpdater.num_clicks.
		if(!transform.parent.animation.isPlaying && !palanca.animation.isPlaying && !hay_tren)
		{
			WorldUpdater.num_clicks++;
			high.setClick();
			animacion = true;
			// i chooses the clips: 1 when leaving straight, 2 when leaving curve. For example,
			// type 1 in the straight state plays "1direccio1" and "lever_01".
			if(state == MODO_RECTA)
				i = 1;
			else
				i = 2;
			if(tipo_bifurcacion == 3)
			{
				if(state == MODO_CURVA)
					transform.parent.animation.Play("izq_der");
				else
					transform.parent.animation.Play("der_izq");
			}
			else
				transform.parent.animation.Play(tipo_bifurcacion + "direccio" + i);
			palanca.animation.Play("lever_0" + i);
			// The state and the visible mesh flip in the same call that starts the animations.
			if(state == MODO_RECTA)
			{
				state = MODO_CURVA;
				transform.Find("railways_bifurc_a_01").renderer.active = true;
				transform.Find("railways_bifurc_b_01").renderer.active = false;
			}
			else
			{
				state = MODO_RECTA;
				transform.Find("railways_bifurc_a_01").renderer.active = false;
				transform.Find("railways_bifurc_b_01").renderer.active = true;
			}
		}
		else
			high.setError();
	}
	
	public override void setPalanca(GameObject pal)
	{
		palanca = pal;
	}
}
