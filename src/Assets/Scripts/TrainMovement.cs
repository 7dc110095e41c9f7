/*
 * Moves one locomotive or wagon each physics step. Its front and rear TrainWheelsMove points
 * advance along the track by vel_act, and the body is set at their midpoint, facing from rear to
 * front. A locomotive speeds up toward maxSpeed until its front point reports frenando, then
 * slows, and on stopping compares the track colour with its own to decide the outcome. Wagons copy
 * vel_act from the locomotive chosen in Start. A heading change over 20 degrees, a wheel-point
 * flag or a collision derails the body into physics with effects and pushes nearby cows.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof(Rigidbody))]
public class TrainMovement : MonoBehaviour {
	[HideInInspector]
	public int descarrilado = 0;
	[HideInInspector]
	public float tiempo_descarrilado = 0;
	[HideInInspector]
	public bool finalizado = false;
	[HideInInspector]
	public bool finalizado_ok = false;
	[HideInInspector]
	public float vel_act = 0;
	private int sentido = 1;
	private float y_pos = 4.4f;
	
	/// <summary>
	/// Front and rear track points. Their next positions are read every step to place and turn the
	/// body.
	/// </summary>
	private TrainWheelsMove train_del;
	private TrainWheelsMove train_tras;

	public float maxSpeed = 10;

	public float walkingSnappyness = 2;

	public Texture burn_text;

	public int color = 0;

	public bool is_wagon = false;

	private TrainMovement locomotive;

	/// <summary>
	/// The burned_floor position captured at derailment. While derailed, that child is pinned back
	/// here every step so it stays put as the body falls.
	/// </summary>
	private Vector3 position_explosion = new Vector3();
	private Vector3 position_explosion_rot = new Vector3();
	private NoiseMovement camera_noise;
	/// <summary>
	/// Set on the first stop so arrival effects play only once.
	/// </summary>
	private bool ha_sonado = false;

	private Transform shadow;
	private float time_remaining;

	/// <summary>
	/// These static clips are shared by all instances and loaded by the first locomotive to start.
	/// explosion_clip is reloaded by every Start.
	/// </summary>
	[System.NonSerialized] static AudioClip success_clip;
	[System.NonSerialized] static AudioClip fireworks_clip;
	[System.NonSerialized] static AudioClip cow_clip;

	[System.NonSerialized] static AudioClip explosion_clip;
	AudioClip starting_clip1;
	[System.NonSerialized] static AudioClip stopping_clip1;

	[System.NonSerialized] static AudioClip running_clip1;

	[System.NonSerialized] const int ESTADO_PARADO = 0;
	[System.NonSerialized] const int ESTADO_ARRANCANDO = 1;
	[System.NonSerialized] const int ESTADO_CORRIENDO = 2;
	[System.NonSerialized] const int ESTADO_FRENANDO = 3;
	/// <summary>
	/// estado_tren_anterior holds the state from before this step's speed update, so FixedUpdate
	/// can detect transitions and start sounds.
	/// </summary>
	private int estado_tren=ESTADO_PARADO;
	private int estado_tren_anterior=ESTADO_PARADO;

	/// <summary>
	/// -100000 marks that there is no previous heading yet, so the first step skips the sharp-turn
	/// check.
	/// </summary>
	private float last_ang = -100000;

	public bool  audioPrimerArranque = true;

	private bool jumping = false;
	private bool jumping_after = false;

	private Vector3 jumping_position;

	private float jumping_last_time = 0;

	private float jumping_rotation;
	
	/// <summary>
	/// Ignored while a jump is pending or within 1 second of the last accepted one. The target is
	/// applied by the next FixedUpdate, and only while the body is not derailed.
	/// </summary>
	public void jump (Vector3 pos, float rot) {
		if (jumping) return;
		if (Time.time - jumping_last_time < 1) return;
		jumping_rotation = rot;
		jumping_last_time = Time.time;
		jumping_position = pos;

		jumping = true;
	}

	// Use this for initialization
	public new void Start () {
		shadow = transform.FindChild ("contact_shadow");
		camera_noise = GameObject.Find ("Main Camera").GetComponent<NoiseMovement>();
		// A locomotive hides its effect children here. Arrival turns on the flag and fireworks;
		// descarrilar turns on the wreck effects.
		if (! is_wagon) {
			Transform child = transform.Find("flag");
			child.gameObject.SetActiveRecursively(false);
			child = transform.Find("explosion");
			child.gameObject.SetActiveRecursively(false);
			child = transform.Find("fum");
			child.gameObject.SetActiveRecursively(false);
			child = transform.Find("explode_plane");
			child.gameObject.SetActiveRecursively(false);
			child = transform.Find("burned_floor");
			child.gameObject.SetActiveRecursively(false);
			child = transform.Find("fireworks");
			child.gameObject.SetActiveRecursively(false);
			
			if (success_clip == null) {
				success_clip = (AudioClip)Resources.Load("Audio/Trenes/tren llega destino antes", typeof(AudioClip));
				fireworks_clip = (AudioClip)Resources.Load("Audio/Varios/petardos1", typeof(AudioClip));
				cow_clip = (AudioClip)Resources.Load("Audio/Varios/Vaca explosion", typeof(AudioClip));
				
				stopping_clip1 = (AudioClip)Resources.Load("Audio/Trenes/tren1 freno big", typeof(AudioClip));
			}
			// The starting sound is chosen by a substring of the object name, with a fallback clip
			// for any other name.
			if (transform.name.IndexOf("locomotive_ave")!=-1 || transform.name.IndexOf("locomotive_fut")!=-1)
			starting_clip1 = (AudioClip)Resources.Load("Audio/Modern/AVE arrencada", typeof(AudioClip));
			else if(transform.name.IndexOf("locomotive_mod")!=-1) starting_clip1 = (AudioClip)Resources.Load("Audio/Modern/AVE arrencada2", typeof(AudioClip));
			else
			starting_clip1 = (AudioClip)Resources.Load("Audio/Trenes/tren arranca nuevo fade out", typeof(AudioClip));
		}

		explosion_clip = (AudioClip)Resources.Load("Audio/Trenes/Choque un tren", typeof(AudioClip));

		rigidbody.velocity = Vector3.zero;
		position_explosion = new Vector3();

		Transform tp1 = transform.Find("TrainPointDel");
		train_del = tp1.GetComponent<TrainWheelsMove>();
		Transform tp2 = transform.Find("TrainPointTras");
		train_tras = tp2.GetComponent<TrainWheelsMove>();

		// Each wheel point is given a reference to the other one.
		train_del.setOtherWheels(train_tras);
		train_tras.setOtherWheels(train_del);
		
		vel_act = 0;
		sentido = 1; // hacia delante
		descarrilado = 0; // no descarrilado

		// Each pass overwrites locomotive, and return stops at the first non-wagon of the same
		// color. If nothing matches, the field keeps the last Player-tagged object checked.
		if (is_wagon) {		
			GameObject[] locos = GameObject.FindGameObjectsWithTag("Player");
			foreach (GameObject loco in locos) {
				locomotive = loco.GetComponent<TrainMovement>();
				if (! locomotive.is_wagon && color == locomotive.color) {
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the fireworks at once but plays their sound one second later.
	/// </summary>
	public IEnumerator playFireworks() {
		Transform exp = transform.Find("fireworks");
		exp.gameObject.SetActiveRecursively(true);
		yield return new WaitForSeconds(1);
		AudioSource.PlayClipAtPoint(fireworks_clip, transform.position);
	}
	
	/// <summary>
	/// Only locomotives make a sound. After a random 0 to 0.2 second wait, the engine audio stops
	/// and the crash clip plays, except in intro_level.
	/// </summary>
	public IEnumerator playExplosionDelayed() {
		if (! is_wagon) {
			yield return new WaitForSeconds(Random.value/5);
			audio.Stop();
			if(Application.loadedLevelName!="intro_level")
				AudioSource.PlayClipAtPoint(explosion_clip, transform.position, 0.7f);
		}
	}
	
	public IEnumerator playArranqueDelayed() {
		// In intro_level, only the color 1 train plays a start sound. If audioPrimerArranque is
		// false, one start is skipped silently and the flag is set back to true.
		if(Application.loadedLevelName=="intro_level" && color!=1) yield break;
		if(audioPrimerArranque){
			audio.Stop();
			yield return new WaitForSeconds(Random.value);
			audio.volume = 1;
			audio.clip = starting_clip1;
			audio.loop = false;
			audio.Play();
		}
		audioPrimerArranque = true;
	}
	
	public void playCorriendoDelayed() {
	}
	
	public void playFrenandoDelayed() {
		audio.volume = .6f;
		audio.Stop();
		audio.clip = stopping_clip1;
		audio.loop = false;
		audio.Play();		
	}
	
	public new void FixedUpdate () {
		Transform child = null;
		estado_tren_anterior = estado_tren;
		
		if (descarrilado == 0) {			
			if (is_wagon) {
				if (locomotive != null)
					vel_act = locomotive.vel_act;
			} else {
				// At 2 per second and the usual 0.02 s fixed step, dt is 0.04. Speeding up from 0
				// to maxSpeed 10 then takes 250 steps, or 5 seconds.
				float dt = walkingSnappyness * Time.deltaTime;
				if (train_del.frenando) {
					estado_tren = ESTADO_FRENANDO;
					// With dt 0.04 and frenado_velocidad 1, speed drops by 0.22 per step, so a
					// train at 10 stops in 46 steps. While frenando stays set, this stop check
					// runs again every step.
					vel_act -= 5.5f*dt*train_del.frenado_velocidad;
					if (vel_act <= 0) {
						vel_act = 0;
						estado_tren = ESTADO_PARADO;
						// A matching colour ends the level as a success. Color 0 succeeds with no
						// flag, fireworks or sound.
						if (train_del.color_via == color) {
							finalizado = true;
							finalizado_ok = true;
							// In level_modern_01, any successful stop also sets the grey AVE's
							// maxSpeed to 0.
							if(Application.loadedLevelName=="level_modern_01")
								(GameObject.Find("Train_locomotive_ave_grey").GetComponent(typeof(TrainMovement)) as TrainMovement).maxSpeed=0;
							if (color > 0) {
								if (! ha_sonado) {
									child = transform.Find("flag");
									child.gameObject.SetActiveRecursively(true);
									StartCoroutine ("playFireworks");
									AudioSource.PlayClipAtPoint(success_clip, transform.position);
									ha_sonado = true;
								}
							}
							
						} else {
							// A wrong-colour stop fails unless the front point is a semaphore. A
							// rocks semaphore still fails when no TNT is left and the last bomb
							// was more than 2 seconds ago.
							if (!train_del.is_semaf || (train_del.is_rocks && (WorldUpdater.num_tnt_restantes == 0 && ! (Time.realtimeSinceStartup - WorldUpdater.time_last_bomb <= 2)))) {
								finalizado = true;
								finalizado_ok = false;
								
								if (train_del.is_rocks && (WorldUpdater.num_tnt_restantes == 0 && ! (Time.realtimeSinceStartup - WorldUpdater.time_last_bomb <= 2)))  {
									WorldUpdater.setErrorCause("NOT_ENOUGH_DYNAMITE_TO_CONTINUE");
								} else {
									// The flag on the wheel point makes the wrong-destination
									// count rise once, even though this block repeats every step
									// while the train stands still.
									if(!train_del.estacion_equibocada){
										train_del.estacion_equibocada = true;
										WorldUpdater.num_trenes_equibocados++;
										WorldUpdater.setErrorCause("WRONG_DESTINATION");
									}
								}
								

								if (! ha_sonado) {
									ha_sonado = true;
								}
							}
						}
					}
				} else {
					// At cruising speed, each step adds dt and clamps back to maxSpeed, so the
					// state settles on CORRIENDO and does not flicker back to ARRANCANDO.
					estado_tren = ESTADO_ARRANCANDO;
					vel_act += dt;
					if (vel_act > maxSpeed) {
						estado_tren = ESTADO_CORRIENDO;
						vel_act = maxSpeed;
					}
				}
			}
			// The teleport moves the child wheel points with the body. Their next and last values
			// are then reset to the new transforms, and last_ang is taken from them. Without this,
			// the next step would compare against the old heading and derail on the jump.
			if (jumping) {
				transform.position = jumping_position;
				Quaternion r = transform.rotation;
				Vector3 q = r.eulerAngles;
				q.y = jumping_rotation;
				r.eulerAngles = q;
				transform.rotation = r;
				
				jumping = false;
				train_del.nextx = train_del.transform.position.x;
				train_del.nexty = train_del.transform.position.y;
				train_del.nextz = train_del.transform.position.z;
				train_del.result.y = train_del.transform.position.y;
				
				train_tras.nextx = train_tras.transform.position.x;
				train_tras.nexty = train_tras.transform.position.y;
				train_tras.nextz = train_tras.transform.position.z;
				train_tras.result.y = train_tras.transform.position.y;
				
				train_del.lastx = train_del.nextx;
				train_del.lastz = train_del.nextz;
				
				train_tras.lastx = train_tras.nextx;
				train_tras.lastz = train_tras.nextz;
				
				train_del.Update();
				train_tras.Update();
				
				float new_ang = Mathf.Atan2(train_del.nextz-train_tras.nextz, train_del.nextx-train_tras.nextx);
				last_ang = new_ang;
				
				jumping_after = true;
			} else {			
				train_del.moveNextPoint(vel_act);
				train_tras.moveNextPoint(vel_act);
				
				// playCorriendoDelayed has an empty body, so reaching full speed makes no sound.
				if (estado_tren_anterior == ESTADO_PARADO && estado_tren == ESTADO_ARRANCANDO) {
					StartCoroutine("playArranqueDelayed");
				} else if (estado_tren_anterior == ESTADO_ARRANCANDO && estado_tren == ESTADO_CORRIENDO) {
					StartCoroutine("playCorriendoDelayed");
				} else if ((estado_tren_anterior == ESTADO_CORRIENDO || estado_tren_anterior == ESTADO_ARRANCANDO) && estado_tren == ESTADO_FRENANDO) {
					StartCoroutine("playFrenandoDelayed");
				}
				
				// Wheel-point derail flags act on locomotives only. Wagons derail through the turn
				// check or through collisions.
				if (! is_wagon && (train_del.descarrilar == true || train_tras.descarrilar == true)) {
					descarrilar();
				} else {
					// These next positions become the reference points for the following step.
					train_del.lastx = train_del.nextx;
					train_del.lastz = train_del.nextz;
					
					train_tras.lastx = train_tras.nextx;
					train_tras.lastz = train_tras.nextz;
					
					// Each axis is written separately. Together they set the body at the exact
					// midpoint of the two wheel points.
					float x_pos = (train_del.nextx + train_tras.nextx)/2;
					Vector3 pos = transform.position;
					pos.x = x_pos;
					transform.position = pos;
					float y_pos = (train_del.nexty + train_tras.nexty)/2;
					pos = transform.position;
					pos.y = y_pos;
					transform.position = pos;
					float z_pos = (train_del.nextz + train_tras.nextz)/2;
					pos = transform.position;
					pos.z = z_pos;
					transform.position = pos;
					
					// Calculamos el ángulo Y1 de rotación del tren
					float new_ang = Mathf.Atan2(train_del.nextz-train_tras.nextz, train_del.nextx-train_tras.nextx);
					
					// atan2 results lie in minus pi to pi, so the raw difference is 0 to 360
					// degrees, and values of 341 or more wrap to near zero. For example, going
					// from 179 to -179 degrees gives 358, then -2, then 2, so there is no
					// derailment. A 25-degree turn derails the train and keeps the old heading.
					if (last_ang != -100000) {
						float diff = Mathf.Abs(new_ang - last_ang);
						diff = Mathf.Round(diff * 180 / Mathf.PI);
						while (diff >= 341)
							diff -= 360;
						diff = Mathf.Abs(diff);
						if (diff > 20) {
							descarrilar();
							
							new_ang = last_ang;
						}
						
					}
					
					// calculamos la altura Y2 del tren
					float new_rad = Mathf.Atan2 (train_del.nexty-train_tras.nexty, Mathf.Sqrt (Mathf.Pow(train_del.nextx-train_tras.nextx,2) + Mathf.Pow(train_del.nextz-train_tras.nextz,2)) );
					
					// -new_ang + pi/2 turns atan2's angle, measured from +x, into a yaw measured
					// from +z. For example, a front point straight toward +x gives new_ang 0 and a
					// yaw of 90 degrees, facing +x. AxisAngle takes radians.
					transform.rotation = (Quaternion.AxisAngle (Vector3.up, - new_ang + Mathf.PI / 2)   // Y1
					                      * Quaternion.AxisAngle (Vector3.right, 3*Mathf.PI/2)   // La pongo gorda y de pie
					                      * Quaternion.AxisAngle (Vector3.right, - new_rad));
					last_ang = new_ang;
				}
				
			}
		}else{
			// The wreck's position is no longer driven by the track. Only the timer, the burned
			// floor and the shadow are updated.
			tiempo_descarrilado += Time.fixedDeltaTime;
			
			if (! is_wagon) {
				child = transform.Find("burned_floor");
				Vector3 floor_pos = child.transform.position;
				floor_pos.x = position_explosion.x;
				child.transform.position = floor_pos;
				floor_pos = child.transform.position;
				floor_pos.y = position_explosion.y;
				child.transform.position = floor_pos;
				floor_pos = child.transform.position;
				floor_pos.z = position_explosion.z;
				child.transform.position = floor_pos;
			}
			
			shadow.active = false;
		}

	
	}
	
	public void stopTrain() {
		vel_act = 0;
	}

	/// <summary>
	/// Runs only once per body. Locomotives raise the derailed count, but every call sets the error
	/// cause. After the 270-degree stand-up rotation, the body's local down axis points along the
	/// rear-to-front heading, so the wreck carries on forward at vel_act under gravity.
	/// </summary>
	public void descarrilar() {
		if (descarrilado == 1) return;
		if (! is_wagon) WorldUpdater.num_trenes_descarrilados++;
		WorldUpdater.setErrorCause("CRASHED_TRAINS");
		tiempo_descarrilado = 0;
		descarrilado = 1;
		renderer.material.SetTexture ("_MainTex", burn_text);
		StartCoroutine ("playExplosionDelayed");
		rigidbody.useGravity = true;
		rigidbody.velocity = rigidbody.rotation * Vector3.down * vel_act;
		
		// Enciendo la explosión del tren
		Transform exp_obj = transform.Find("explosion");
		if (exp_obj != null) {
			exp_obj.gameObject.SetActiveRecursively(true);
		}
		exp_obj = transform.Find("fum");
		if (exp_obj != null) {
			exp_obj.gameObject.SetActiveRecursively(true);
		}
		exp_obj = transform.Find("Particle System");
		if (exp_obj != null) {
			exp_obj.gameObject.SetActiveRecursively(false);
		}
		exp_obj = transform.Find("explode_plane");
		if (exp_obj != null) {
			exp_obj.gameObject.SetActiveRecursively(true);
		}


		// PETAMOS AS VACAS
		GameObject[] cows = GameObject.FindGameObjectsWithTag("cow");
		// Only the first cow within 25 units plays the sound, once per derailment.
		bool cow_sounded = false;
		foreach (GameObject cow in cows) {
			float dist = Vector3.Distance(cow.transform.position, transform.position);
			if (! cow_sounded && dist < 25) {
				AudioSource.PlayClipAtPoint(cow_clip, transform.position);
				cow_sounded = true;
			}
			// The push falls off with the square of distance: a cow at 10 units gets 50, one at 25
			// units gets 8, and each is pushed along the line from the train to the cow.
			float force = 5000 / (dist*dist);
			Vector3 direction = new Vector3();
			direction.x = cow.transform.position.x - transform.position.x; 
			direction.y = cow.transform.position.y - transform.position.y; 
			direction.z = cow.transform.position.z - transform.position.z; 
			direction.Normalize();
			cow.GetComponent<Cow>().blow(direction * force);
		}
		
		// The floor position is stored before the floor is shown, so FixedUpdate can hold it
		// there.
		if (! is_wagon) {
			Transform burned_floor = transform.Find("burned_floor");
			position_explosion.x = burned_floor.transform.position.x;
			position_explosion.y = burned_floor.transform.position.y;
			position_explosion.z = burned_floor.transform.position.z;
			burned_floor.gameObject.SetActiveRecursively(true);
		}
		if (camera_noise != null) {
			camera_noise.StartNoise(true);
		}
	}

	/// <summary>
	/// A car or another train derails both bodies. Between same-colour bodies, a contact involving
	/// a wagon is ignored until that wagon's locomotive has derailed. Two same-colour locomotives
	/// still derail each other.
	/// </summary>
	public new void OnCollisionEnter(Collision collision) {
		Collider other = collision.collider;
		TrainMovement otro_tren = null;
		if (other.tag == "Player" || other.tag == "car") {
			if (other.tag == "Player") {
				otro_tren = other.GetComponent<TrainMovement>();
				if (color == otro_tren.color) {
					if (is_wagon && locomotive.descarrilado != 1) return;
					if (otro_tren.is_wagon && otro_tren.locomotive.descarrilado != 1) return;
				}
				otro_tren.descarrilar();
			} else {
				CarMovement otro_coche = other.GetComponent<CarMovement>();
				otro_coche.descarrilar();
			}
			descarrilar();
		} else if (other.tag == "trainpoint") {
			otro_tren = (other.transform.parent).GetComponent<TrainMovement>();
			
			if (color == otro_tren.color) {
				if (is_wagon && locomotive.descarrilado != 1) return;
				if (otro_tren.is_wagon && otro_tren.locomotive.descarrilado != 1) return;
			}
			
			otro_tren.descarrilar();
			descarrilar();
		}
	}
}
