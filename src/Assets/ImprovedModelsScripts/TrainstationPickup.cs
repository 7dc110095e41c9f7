/*
 * Runs a station where trains collect passengers of their own color. Start gathers the three child
 * rails tagged via and the highlight plane, then spawns each color's passengers in rows beside the
 * station. While a locomotive is inside the trigger the rails brake. Once it stops, Update removes
 * one matching passenger every two seconds and updates the counts. An empty color blinks the
 * highlight and can raise a bouncing arrow. A click with a train present releases the brakes and
 * is logged through SolutionRecorder.
 */
using UnityEngine;
using System;

[Serializable]
public class TrainstationPickup : MonoBehaviour{
	public GameObject[] PassengerPrefabs;
	/// <summary>
	/// Passenger count per color, in step with PassengerPrefabs; entry k serves trains whose color
	/// is k+1, and must fit passenger_queue's 4 colors by 3 places.
	/// </summary>
	public int[] num_passengers;
	private Transform[] vias;
	private TrainMovement train;
	private HighlightPlane high;
	private GameObject[,] passenger_queue;
	private int[] num_passengers_earned=new int[4];
	private float time_last_passenger;
	public AudioClip passenger_clip;
	public AudioClip bipbip_clip;
	//Flecha
	public bool showFlecha = false;
	[NonSerialized]
	private static Texture flecha_tex;
	private Rect flecha_rect;
	private float flecha_rect_y;
	private bool showing_flecha;
	private float start_time;
	private bool started;
	
	private int lastColor;
	private SolutionRecorder solutionRecorder;

	public virtual void Start (){
		if(showFlecha){
			started = false;
			showing_flecha = false;
			//Flecha
			if(flecha_tex == null)
				flecha_tex = ((Texture)(Resources.Load("Textures/flecha")));
			flecha_rect = new Rect(0, 0, Screen.width * 0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);
			start_time = Time.time;
		}
		// Exactly three children tagged via are needed, filled in child order; the loop below and
		// setFrenando call GetComponent on every slot.
		vias = new Transform[3];
		int i = 0;
		time_last_passenger = Time.time;
		foreach (Transform child in transform) {
		    if (child.tag == "via") {
				vias[i] = child;
				i++;
			} else if(child.name == "hilight_plane"){
				high = child.GetComponent<HighlightPlane>();
				high.setDisabled();
			}
		}
		foreach (Transform via in vias)
		{
			Railway_1x1 ri = (Railway_1x1)via.GetComponent(typeof(Railway_1x1));
			ri.setSemaforo(null);
			ri.setFrenando(false);
		}
		train =null;
		int color;
		int n;
		GameObject p;
		float mx;
		float mz;
		passenger_queue= new GameObject[4, 3];
		//instanciar personas
		
		for (color=0; color<num_passengers.Length; color++)
		{
			for (n=0; n<num_passengers[color]; n++)
			{
				//Orden pintado desde dentro hacia afuera
				p =((GameObject)UnityEngine.Object.Instantiate(PassengerPrefabs[color], new Vector3(0, 0,0), Quaternion.Euler(-90, transform.rotation.eulerAngles.y, 0)));
				// Rows run 1.5 units apart from 4 out, colors 2 apart from -3: color 1, n 2 gives
				// mx -2, mz -1, which at zero yaw lands at (x-1, z-2).
				mx = (-n * 1.5f + 4);	
				mz = (color * 2 -3);
				p.transform.position = new Vector3(transform.position.x + mz * Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.y) + mx * Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.y), 1.602107f, transform.position.z + mx * Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.y) + mz * Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.y));			
				passenger_queue[color, n] = p;
			}
		}
		solutionRecorder = ((SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder)));
	}
	public virtual void OnGUI (){
		if(showing_flecha){
			if(!started){
				GameObject q = GameObject.Find("Main Camera");
				Vector3 r = q.camera.WorldToScreenPoint(transform.position);
				flecha_rect.x = (r.x - (flecha_rect.width * 0.5f));
				// Screen y counts from the bottom but GUI y from the top, hence Screen.height -
				// r.y; this runs once, on the arrow's first frame.
				flecha_rect.y = (((Screen.height - r.y) - (flecha_rect.height * 1.4f)));
				flecha_rect_y = flecha_rect.y;
				WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_STATION"));
				started = true;
			}
			flecha_rect.y = flecha_rect_y+(Screen.height * 0.01f * Mathf.Cos(Time.time*10));
			GUI.DrawTexture(flecha_rect, flecha_tex);
		}
	}
	public virtual void Update (){
		int n;
		// train.color is 1-based, so color 1 uses slot 0; boarding needs a fully stopped
		// locomotive with passengers still waiting.
		if (train && train.vel_act == 0 && num_passengers_earned[(train.color - 1)] < num_passengers[(train.color - 1)])
		{
			// The timer is not reset on arrival, so after a long gap the first passenger boards at
			// once, then one every two seconds.
			if(Time.time-time_last_passenger > 2){				
				AudioSource.PlayClipAtPoint(passenger_clip, transform.position);
				passenger_queue[(train.color - 1), num_passengers_earned[(train.color - 1)]].SetActiveRecursively(false);
				num_passengers_earned[(train.color - 1)]++;
				// Those behind shift 1.5 units, the spawn spacing, over one second.
				for (n=num_passengers_earned[(train.color - 1)]; n<num_passengers[(train.color - 1)]; n++)
					iTween.MoveBy(passenger_queue[(train.color - 1), n], new Vector3(0, -1.5f, 0), 1);
				WorldUpdater.passengers_earned[(train.color - 1)]++;
				time_last_passenger = Time.time;
				if(num_passengers[(train.color - 1)] - num_passengers_earned[(train.color - 1)] == 0){
					//Flecha
					if(showFlecha) showing_flecha = true;
					AudioSource.PlayClipAtPoint(bipbip_clip, transform.position);
					high.blink();
				}
			}
		}
	}
	public virtual void stopFlecha (){
		showing_flecha = false;
		WorldUpdater.destroyTutorial();
	}
	/// <summary>
	/// Only a locomotive is stored and brakes, but any Player collider, wagons included, toggles
	/// the highlight.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other ){
		if (other.tag == "Player")
		{
			TrainMovement t = ( (TrainMovement)other.GetComponent(typeof(TrainMovement)) );
			if (!t.is_wagon)
			{
				train = t;
				setFrenando(true);
			}
			high.setEnabled();
		}
	}
	public virtual void OnTriggerExit (Collider other ){
		if (other.tag == "Player")
		{
			TrainMovement t = ( (TrainMovement)other.GetComponent(typeof(TrainMovement)) );
			if (!t.is_wagon)
			{
				train = null;
				setFrenando(false);
			}
			high.setDisabled();
		}
	}
	public virtual void OnMouseUp (){
		if (!solutionRecorder.IsPlayingSolution())
		{
			DoOnMouseUp();
			//Save click
			solutionRecorder.AddClick(gameObject.name, transform.position, Time.realtimeSinceStartup-WorldUpdater.start_time);
		}
	}
	
	public virtual void DoOnMouseUp (){
		// With a train present the brakes release even if passengers remain.
		if (train != null)
		{
			WorldUpdater.num_clicks++;
			setFrenando(false);
			high.setClick();
			stopFlecha();
		} else {
			high.setError();
		}
	}
	public virtual void setFrenando (bool fr ){
		foreach (Transform via in vias)
		{
			Railway_1x1 ri = (Railway_1x1)via.GetComponent(typeof(Railway_1x1));
			ri.setFrenando(fr);
		}
	}
	public virtual void Main (){
	}
}
