/*
 * Defines the pieces of a train puzzle level: a curved track tile that registers itself in a grid
 * index and hands its curve centre to movers, a rock block cleared with dynamite, a clickable
 * traffic light with its click wrapper, and a recorder that saves and replays player clicks. Rocks
 * and SemaforoClicker log each live click through SolutionRecorder.AddClick and run the action in
 * DoOnMouseUp. During replay the recorder finds the target by position and calls DoOnMouseUp
 * directly. Rocks and Semaforo stop trains by turning braking on for Railway_1x1 pieces and
 * release them later, when the fuse burns out or the red phase ends. Shared counters such as
 * remaining dynamite and the level start time are static fields on WorldUpdater.
 */
using UnityEngine;

/// <summary>
/// Curved track tile: it marks the grid cells it covers and passes its curve centre to any
/// trainpoint object that enters its trigger.
/// </summary>
[System.Serializable]
public class Road_curve : Road
{
    /// <summary>
    /// Yaw of the tile in radians. The centre and quarter-turn calculations below need radians, not
    /// degrees.
    /// </summary>
    public float ang;
    /// <summary>
    /// World x and z of the point the curve bends around, computed once in Start.
    /// </summary>
    public float cx;
    public float cz;
    /// <summary>
    /// Yaw rounded to whole quarter turns. It picks which set of grid cells is registered.
    /// </summary>
    public int iang;
    public override void Start (){
        // ToEulerAngles returns radians, so ang is already in the unit Mathf.Cos and Mathf.Sin
        // expect.
        ang = transform.rotation.ToEulerAngles().y;
        // The centre lies 10 units from the tile origin along angle -ang - PI/4. For ang = 0 that
        // angle is -PI/4, so cx = x - 7.07 and cz = z + 7.07.
        cx = transform.position.x - 10*Mathf.Cos(-ang + Mathf.PI/4 - Mathf.PI/2);
        cz = transform.position.z - 10*Mathf.Sin(-ang + Mathf.PI/4 - Mathf.PI/2);
        // Converts world position to a cell on a 5-unit grid offset by 2.5. For example, x = 12.5
        // gives 10/5 = 2, and x = 14 gives 2.3, which rounds to 2.
        int ix = (int)Mathf.Round( (transform.position.x - 2.5f) / 5);
        int iz = (int)Mathf.Round( (transform.position.z - 2.5f) / 5);
        // For example, ang = PI/2 gives 1 and ang = PI gives 2. Only the values 0 to 3 match a
        // branch below, so any other value registers no cells.
        iang = (int)Mathf.Round(ang*2/Mathf.PI);
        // Each branch lists the cells covered by the curve in that orientation, relative to (ix,
        // iz). Each cell is stored in ViasIndex against this road so a lookup by cell finds it.
        if(iang == 0){
            ViasIndex.getInstance().addRoadIndex(ix,    iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz-1,  this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz-1,  this);
            ViasIndex.getInstance().addRoadIndex(ix+2,  iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+2,  iz+1,  this);
        }else if(iang == 1){
            ViasIndex.getInstance().addRoadIndex(ix,    iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix-1,  iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix-1,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz-1,  this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz-1,  this);
        }else if(iang == 2){
            ViasIndex.getInstance().addRoadIndex(ix,    iz,    this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz+2,  this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz+2,  this);
            ViasIndex.getInstance().addRoadIndex(ix-1,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix-1,  iz,    this);
        }else if(iang == 3){
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix  ,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz  ,  this);
            ViasIndex.getInstance().addRoadIndex(ix+2,  iz ,   this);
            ViasIndex.getInstance().addRoadIndex(ix+2,  iz+1,  this);
            ViasIndex.getInstance().addRoadIndex(ix,    iz+2,  this);
            ViasIndex.getInstance().addRoadIndex(ix+1,  iz+2,  this);
        }
    }
    /// <summary>
    /// A trainpoint entering gets mode 2 together with the tile's right vector, the curve centre
    /// and the yaw. It needs a CarWheelsMove component.
    /// </summary>
    public override void OnTriggerEnterNew( GameObject other){
        if( other.tag == "trainpoint" ){
            CarWheelsMove car_script = other.GetComponent<CarWheelsMove>();
            car_script.setTipoVia(2, transform.rotation * Vector3.right, cx, cz , ang, false);
        }
    }
    /// <summary>
    /// Leaving sends mode 0 with the same arguments, taking the mover out of the curve mode set on
    /// entry.
    /// </summary>
    public override void OnTriggerExitNew( GameObject other){
        if( other.tag == "trainpoint" ){
            CarWheelsMove car_script = other.GetComponent<CarWheelsMove>();
            car_script.setTipoVia(0, transform.rotation * Vector3.right, cx, cz , ang, false);
        }
    }
}
/// <summary>
/// Rock block that keeps its rails braking until a dynamite click and a 1-second fuse blow it up.
/// It can also show a bobbing tutorial arrow.
/// </summary>
[System.Serializable]
public class Rocks : MonoBehaviour
{
    /// <summary>
    /// When true, Start prepares the arrow hint and OnGUI draws it after delayFlecha seconds.
    /// </summary>
    public bool showFlecha;
    public int delayFlecha = 1;
    private float start_time;
    private bool started;
    [System.NonSerialized]
    private static Texture flecha_tex;
    private Rect flecha_rect;
    private float flecha_rect_y;
    private bool showing_flecha;
    private Transform dyn;
    private Transform exp;
    private Transform exp_pl;
    private Transform rocks;
    private HighlightPlane high;
    /// <summary>
    /// Rail children tagged "via", collected in Start. The array holds three.
    /// </summary>
    private Transform[] vias;
    /// <summary>
    /// Set by the click that lights the fuse. explotado_del_todo is set once the explosion has
    /// played, and deshabilitado once the highlight is greyed out because no dynamite is left.
    /// </summary>
    private bool explotado;
    private bool explotado_del_todo;
    private bool deshabilitado;
    /// <summary>
    /// Seconds left on the fuse. Update counts it down once explotado is set.
    /// </summary>
    private float time_remaining;
    [System.NonSerialized]
    private static AudioClip dinamita_exp_clip;
    [System.NonSerialized]
    private static AudioClip mecha_clip;
    private SolutionRecorder solutionRecorder;
     
    public virtual void Start() {
        if(showFlecha){
            started = false;
            showing_flecha = false;
            if(flecha_tex == null){
                flecha_tex = (Texture)Resources.Load("Textures/flecha");
            }
            // The arrow is 12% of the screen width wide, and its height keeps the texture's aspect
            // ratio. On a 1000 px wide screen with a 64x32 texture, the arrow is 120 by 60.
            flecha_rect = new Rect(0, 0, Screen.width * 0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);
            showing_flecha = true;
            start_time = Time.time;
        }
        // Both clips load together whenever the explosion clip is still missing.
        if(dinamita_exp_clip == null){
            dinamita_exp_clip = (AudioClip)Resources.Load("Audio/Dinamita/Dinamita explosion", typeof(AudioClip));
            mecha_clip = (AudioClip)Resources.Load("Audio/Dinamita/Dinamita mecha", typeof(AudioClip));
        }
        explotado = false;
        explotado_del_todo = false;
        deshabilitado = false;
        time_remaining = 0;
        vias = new Transform[3];
        int count = 0;
        // Iterating a Transform visits only its direct children.
        foreach (Transform child in transform){
            if(child.tag == "via"){
                vias[count] = child;
                count++;
            }
        }
        // Every collected rail starts braking with no traffic light attached, so trains wait until
        // Update calls setFrenando(false) after the explosion.
        foreach (Transform via in vias){
            Railway_1x1 rail = via.GetComponent<Railway_1x1>();
            rail.setSemaforo(null);
            rail.setFrenando(true); 
        }
        // Start needs children named hilight_plane, explosion, explode_plane, dynamite_01 and
        // rocks. The effects start hidden and are turned on by kaboom and Update.
        high = transform.Find("hilight_plane").GetComponent<HighlightPlane>();
        high.setEnabled();
        
        exp = transform.Find("explosion");
        exp.gameObject.SetActiveRecursively(false);//should be false
        
        exp_pl = transform.Find("explode_plane");
        exp_pl.gameObject.SetActiveRecursively(false);//should be false
        
        dyn = transform.Find("dynamite_01");
        dyn.gameObject.SetActiveRecursively(false);//should be false
        
        rocks = transform.Find("rocks");
        // The recorder is taken from the object named Main Camera. Clicks are logged to it and
        // checked against it for replay.
        solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
    }
    
    public virtual void OnGUI() {
        // The arrow draws only while the rock is unexploded, the game is not paused, the level is
        // not finished and the delay has passed.
        if(!explotado && Time.timeScale > 0 && showing_flecha && !WorldUpdater.finished && Time.time - start_time > delayFlecha){
            // On the first drawn frame, the arrow is pinned above the object's screen position and
            // the tutorial text is created once.
            if(!started){
            
                GameObject maincamera;
                maincamera = GameObject.Find("Main Camera");
                Vector3 pos = maincamera.camera.WorldToScreenPoint(transform.position);
                flecha_rect.x = pos.x - flecha_rect.width/2;
                // WorldToScreenPoint measures y from the bottom, while GUI measures from the top,
                // so y is flipped. The arrow then sits 1.2 of its height above the point.
                flecha_rect.y = Screen.height - pos.y - flecha_rect.height * 1.2f;
                
                flecha_rect_y = flecha_rect.y;
                
                WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_ROCKS"));
                
                started = true;
            }
            
            // The arrow bobs by 1% of the screen height at 10 radians per second. On a 720 px
            // screen that is about 7 px up or down.
            flecha_rect.y = flecha_rect_y + Screen.height * 0.01f * Mathf.Cos(Time.time * 10);
            
            GUI.DrawTexture(flecha_rect, flecha_tex);
        }
    }

    /// <summary>
    /// Live clicks are ignored during replay. Otherwise the action runs and the click is logged
    /// with its name, position and time since WorldUpdater.start_time; replay matches on the
    /// position.
    /// </summary>
    public virtual void OnMouseUp() {
        
        if(!solutionRecorder.IsPlayingSolution()){
            DoOnMouseUp();
            solutionRecorder.AddClick(this.gameObject.name, transform.position, Time.realtimeSinceStartup - WorldUpdater.start_time);
        }
    }

    /// <summary>
    /// Used by both live clicks and replay. The arrow and tutorial are cleared even when kaboom
    /// only shows an error.
    /// </summary>
    public virtual void DoOnMouseUp() {
        kaboom();
        showing_flecha = false;
        WorldUpdater.destroyTutorial();
    }
    
    /// <summary>
    /// Needs dynamite left and an unlit rock. It uses one stick from the shared count, shows the
    /// dynamite, starts a 1-second fuse and plays the fuse sound. A second click on a lit rock, or
    /// a click with no sticks left, shows the error highlight instead.
    /// </summary>
    public virtual void kaboom() {
        if(WorldUpdater.num_tnt_restantes > 0 && !explotado){
            explotado = true;
            dyn.gameObject.SetActiveRecursively(true);
            time_remaining = 1.0f;
            
            //play sound
            WorldUpdater.num_tnt_restantes--;
            WorldUpdater.time_last_bomb = Time.realtimeSinceStartup;
            high.setClick();
            audio.clip = mecha_clip;
            audio.volume = 0.8f;
            audio.Play();
        }else{
            high.setError();
        }
    }
        
    /// <summary>
    /// Sets braking on every cached rail. Update calls it with false to let trains pass.
    /// </summary>
    public virtual void setFrenando( bool fr ) {
        foreach (Transform via in vias){
            Railway_1x1 rail = via.GetComponent<Railway_1x1>();
            rail.setFrenando(fr);
        }
    }
        
    /// <summary>
    /// The fuse drops by frame time. When it reaches zero, the block runs once, guarded by
    /// explotado_del_todo: explosion effects on, rock animation, blast sound, highlight hidden,
    /// dynamite faded, rails released.
    /// </summary>
    public virtual void Update() {
        if(explotado){
            if(time_remaining > 0)
                time_remaining -=  Time.deltaTime;
            if(time_remaining <= 0 && !explotado_del_todo){
                time_remaining = 0;
                exp.gameObject.SetActiveRecursively(true);
                exp_pl.gameObject.SetActiveRecursively(true);
                rocks.gameObject.animation.Play("Take 001");
                dyn.gameObject.SetActiveRecursively(false);
                audio.clip = dinamita_exp_clip;
                audio.volume = 0.5f;
                audio.Play();
                transform.Find("hilight_plane").gameObject.SetActiveRecursively(false);
                iTween.FadeTo(dyn.gameObject, 0, 0.5f);
                setFrenando(false);
                explotado_del_todo = true;
            }
        }
        // When the shared dynamite count reaches zero, each Rocks instance greys its highlight
        // once.
        if(WorldUpdater.num_tnt_restantes == 0 && !deshabilitado){
            high.setDisabled();
            deshabilitado = true;
        }
    }
}
/// <summary>
/// Traffic light that a click turns red for five seconds. While red its rails brake and its
/// highlight blinks faster as the time runs out.
/// </summary>
[System.Serializable]
public class Semaforo : MonoBehaviour
{

    /// <summary>
    /// The state is a bool: red is true and green is the default false.
    /// </summary>
    private bool SEMAFORO_ROJO = true;
    private bool SEMAFORO_VERDE;

    public GameObject tramo1;
    public GameObject tramo2;
    public Texture textRojo;
    public Texture textGreen;

    private bool estado;

    /// <summary>
    /// Seconds left in the red phase, set to 5 by changeSemaforo.
    /// </summary>
    private float time_remaining;

    /// <summary>
    /// Original y of the flare. Going red lifts it by 2.4, and going green restores it.
    /// </summary>
    private float light_start_pos;
    private Transform light_flare;
    private HighlightPlane high;

    public AudioClip greenlight_clip;

    /// <summary>
    /// Starts in the green state.
    /// </summary>
    public Semaforo() {
        estado = SEMAFORO_VERDE;
    }

    /// <summary>
    /// Registers this light with the rail piece under each given section. The highlight plane is
    /// looked up on the parent.
    /// </summary>
    public virtual void Start() {
        Railway_1x1 railway = null;
        if( tramo1 != null ){
            railway = tramo1.GetComponentInChildren<Railway_1x1>();
            railway.setSemaforo(this);
        }
        if( tramo2 != null ){
            railway = tramo2.GetComponentInChildren<Railway_1x1>();
            railway.setSemaforo(this);
        }
        
        // The flare is optional. Without it, the state is shown by the idle and idle0 animations
        // instead of a texture swap and flare tint.
        light_flare = transform.parent.Find("Traffic_light_01/light_flare");
        if(light_flare != null)
            light_start_pos = light_flare.transform.position.y;
        high = transform.parent.transform.Find("hilight_plane").GetComponent<HighlightPlane>();
        high.setEnabled();
    }

    /// <summary>
    /// Works only while red. The timer runs on fixedDeltaTime because this is FixedUpdate.
    /// </summary>
    public virtual void FixedUpdate() {
        if(estado == SEMAFORO_ROJO){
            int opacity = 0;
            // Under 2 s left, the highlight toggles every 0.1 s, and from 2 to 3 s every 0.2 s;
            // above 3 s it stays off. For example, 1.25 gives 12.5 % 2 = 0.5, so 0 (off), and 1.35
            // gives 1.5, so 1 (on).
            if(time_remaining < 2){
                opacity = (int)((time_remaining*10)%2);
            }else if(time_remaining < 3){
                opacity = (int)((time_remaining*5)%2);
            }
            if(opacity == 0)
                high.setDisabled();
            else
                high.setEnabled();
            time_remaining -= Time.fixedDeltaTime;
            // At expiry: play the green sound, switch to green, release the rails, restore the
            // green look, and turn the highlight back on.
            if( time_remaining <= 0  ){
                AudioSource.PlayClipAtPoint(greenlight_clip, transform.position);
                estado = SEMAFORO_VERDE;
                time_remaining = 0;
                Railway_1x1 railway = tramo1.GetComponentInChildren<Railway_1x1>();
                railway.setFrenando(false);
                if( tramo2 != null ){
                    railway = tramo2.GetComponentInChildren<Railway_1x1>();
                    railway.setFrenando(false);
                }
                if(light_flare != null){
                    renderer.material.SetTexture("_MainTex", textGreen);
                    Vector3 flare_pos = light_flare.transform.position;
                    flare_pos.y = light_start_pos;
                    light_flare.transform.position = flare_pos;
                    //Activar luz verde
                    light_flare.renderer.material.SetColor("_TintColor",Color.green);
                        
                }else
                    animation.Play("idle0");
                
                high.setEnabled();
            }
        }
    }
    
    /// <summary>
    /// A direct click on the light stops the parent clicker's arrow before toggling.
    /// </summary>
    public virtual void OnMouseUp() {
        SemaforoClicker semaf_clickable = transform.parent.GetComponent<SemaforoClicker>();
        semaf_clickable.stopFlecha();
        changeSemaforo();
    }
    
    /// <summary>
    /// A click can only turn green into red. Clicking a red light shows an error, so red always
    /// ends by the timer. The switch counts a click, brakes the rails, and lifts and reddens the
    /// flare.
    /// </summary>
    public virtual void changeSemaforo() {
        if( estado == SEMAFORO_VERDE ){
            WorldUpdater.num_clicks++;
            high.setClick();
            estado = SEMAFORO_ROJO;
            time_remaining = 5f;
            Railway_1x1 railway = tramo1.GetComponentInChildren<Railway_1x1>();
            railway.setFrenando(true);
            if( tramo2 != null ){
                railway = tramo2.GetComponentInChildren<Railway_1x1>();
                railway.setFrenando(true);
            }
            if(light_flare != null){
                renderer.material.SetTexture("_MainTex", textRojo);
                Vector3 flare_pos = light_flare.transform.position;
                flare_pos.y = light_start_pos + 2.4f;
                light_flare.transform.position = flare_pos;
                light_flare.renderer.material.SetColor("_TintColor",Color.red);
                    
            }else
                animation.Play("idle");
        }else{
            high.setError();
        }
    }
}
/// <summary>
/// Clickable parent of a traffic light. It shows the tutorial arrow, logs clicks for replay and
/// forwards them to the child Semaforo.
/// </summary>
[System.Serializable]
public class SemaforoClicker : MonoBehaviour
{
    public bool showFlecha;
    public float delayFlecha = 1.0f;
    /// <summary>
    /// Custom tutorial text. When empty, the localized TUTORIAL_SEMAF literal is shown.
    /// </summary>
    public string flechaText = "";
    
    [System.NonSerialized]
    private static Texture flecha_tex;
    private Rect flecha_rect;
    private float flecha_rect_y;
    private bool showing_flecha;
    private float start_time;
    private bool started;
    private SolutionRecorder solutionRecorder;

    public virtual void Start() {
        if(showFlecha){
            started = false;
            showing_flecha = false;
            if(flecha_tex == null){
                flecha_tex = (Texture)Resources.Load("Textures/flecha");
            }
            flecha_rect = new Rect(0, 0, Screen.width * 0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);
            showing_flecha = true;
            start_time = Time.time;
        }
        solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
    }
    
    public virtual void OnGUI() {
        if(Time.timeScale > 0 && showing_flecha && !WorldUpdater.finished && Time.time - start_time > delayFlecha){
            if(!started){
            
                GameObject maincamera;
                maincamera = GameObject.Find("Main Camera");
                Vector3 pos = maincamera.camera.WorldToScreenPoint(transform.position);
                flecha_rect.x = pos.x - flecha_rect.width/2;
                // The arrow sits one of its own heights above the light, not the 1.2 used by
                // Rocks.
                flecha_rect.y = Screen.height - pos.y - flecha_rect.height * 1.0f;
                
                flecha_rect_y = flecha_rect.y;
                if(flechaText.Length > 0)
                    WorldUpdater.createTutorialText(flechaText);
                else
                    WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_SEMAF"));
                
                started = true;
            }
            
            flecha_rect.y = flecha_rect_y + Screen.height * 0.01f * Mathf.Cos(Time.time * 10);
            
            GUI.DrawTexture(flecha_rect, flecha_tex);
        }
    }
    
    /// <summary>
    /// Called both by Semaforo.OnMouseUp and by DoOnMouseUp, so it can run twice for one click.
    /// </summary>
    public virtual void stopFlecha() {
        showing_flecha = false;
        WorldUpdater.destroyTutorial();
    }
    
    /// <summary>
    /// Same pattern as Rocks: the click is ignored during replay, otherwise it runs and is logged
    /// for replay.
    /// </summary>
    public virtual void OnMouseUp() {
        
        if(!solutionRecorder.IsPlayingSolution()){
            DoOnMouseUp();
            solutionRecorder.AddClick(this.gameObject.name, transform.position, Time.realtimeSinceStartup - WorldUpdater.start_time);
        }
    }

    public virtual void DoOnMouseUp() {
        // Ignores clicks while paused, while WorldUpdater.state is 0, or within 0.1 s of
        // start_time. Otherwise it forwards to the child Traffic_light_01.
        if(Time.timeScale > 0 && WorldUpdater.state != 0 && Time.realtimeSinceStartup - WorldUpdater.start_time > 0.1f){
            Semaforo semaf = transform.Find("Traffic_light_01").GetComponent<Semaforo>();
            semaf.OnMouseUp();
            stopFlecha();
        }
    }
}
/// <summary>
/// One recorded click: the object name, the world position used to find the target on replay, and
/// the seconds since level start.
/// </summary>
[System.Serializable]
public class SolutionClickXML
{
    public string gameObjectName;
    public Vector3 position;
    public float time;
}
/// <summary>
/// Records player clicks per level, writes them to XML on the S key, and replays a loaded recording
/// on the P key by time.
/// </summary>
[System.Serializable]
public class SolutionRecorder : MonoBehaviour
{
    private XMLWriter xmlWriter;
    /// <summary>
    /// Keeps the S key from writing more than once per scene.
    /// </summary>
    private bool written;
    private bool isPlayingSolution;
    /// <summary>
    /// Seconds since playback began, compared with each click's time.
    /// </summary>
    private float solutionTime;
    private int nextXMLClickIndex;
    /// <summary>
    /// Clicks from this session. recordedSolutionClicks holds the ones loaded from the resource
    /// file for replay.
    /// </summary>
    private UnityScript.Lang.Array solutionClicks;
    private UnityScript.Lang.Array recordedSolutionClicks;
     
    /// <summary>
    /// Awake runs before any Start, so the recording is loaded before the clickers look up this
    /// component.
    /// </summary>
    public virtual void Awake() {
        written = false;
        solutionClicks = new UnityScript.Lang.Array();
        recordedSolutionClicks = new UnityScript.Lang.Array();
        xmlWriter = (XMLWriter)GetComponent(typeof(XMLWriter));
        isPlayingSolution = false;
        ReadXML(Application.loadedLevelName);
    }
  
    public virtual void Update() {
        if(Input.GetKey(KeyCode.S) && !written){
            WriteXMLSolution();
        }
        
        // GetKey is true on every frame the key is held, so holding P keeps restarting playback
        // from the first click.
        if(Input.GetKey(KeyCode.P)){
            PlaySolution();
            if(recordedSolutionClicks.Count > 0){
                SolutionClickXML click = recordedSolutionClicks[0] as SolutionClickXML;
                print("Playing solution with: "+recordedSolutionClicks.Count+"Next click:"+click.time);
            }
        }
        
        // At most one click fires per frame. Two clicks 0.02 s apart at 60 fps fire on consecutive
        // frames.
        if(isPlayingSolution && nextXMLClickIndex < recordedSolutionClicks.Count){
            solutionTime += Time.deltaTime;
            SolutionClickXML nextSolutionClick = recordedSolutionClicks[nextXMLClickIndex] as SolutionClickXML;
            if(solutionTime > nextSolutionClick.time){
                nextXMLClickIndex++;
                SearchAndApplyRecordedClickOnClickableElement(nextSolutionClick);
            }
            
        }
    }
    
    /// <summary>
    /// Finds the target by position only, checking BifurcClicker, SemaforoClicker, Rocks, Bank,
    /// TrainstationPickup, Barrier, then Speedup. Once a type has a match, later types are skipped,
    /// but every match in that type fires. An unmatched click does nothing.
    /// </summary>
    public virtual void SearchAndApplyRecordedClickOnClickableElement(SolutionClickXML nextSolutionClick) {
        bool found = false;
        
        //buscar en BifurcClicker
        BifurcClicker[] bifs = FindObjectsOfType(typeof(BifurcClicker)) as BifurcClicker[];
        foreach (BifurcClicker bif in bifs) {
            if(bif.transform.position == nextSolutionClick.position){
                bif.DoOnMouseUp();
                found = true;
            }
        }
        if(!found){
            //buscar en SemaforoClicker
            SemaforoClicker[] semsClickers = FindObjectsOfType(typeof(SemaforoClicker)) as SemaforoClicker[];
            foreach (SemaforoClicker semClicker in semsClickers) {
                if(semClicker.transform.position == nextSolutionClick.position){
                    semClicker.DoOnMouseUp();
                    found = true;
                }
            }
        }
        if(!found){
            //buscar en Rocks
            Rocks[] rocksAll = FindObjectsOfType(typeof(Rocks)) as Rocks[];
            foreach (Rocks rocks in rocksAll) {
                if(rocks.transform.position == nextSolutionClick.position){
                    rocks.DoOnMouseUp();
                    found = true;
                }
            }
        }
        if(!found){
            //buscar en Bank
            Bank[] banks = FindObjectsOfType(typeof(Bank)) as Bank[];
            foreach (Bank bank in banks) {
                if(bank.transform.position == nextSolutionClick.position){
                    bank.DoOnMouseUp();
                    found = true;
                }
            }
        }
        if(!found){
            //buscar en TrainstationPickup
            TrainstationPickup[] ftrains = FindObjectsOfType(typeof(TrainstationPickup)) as TrainstationPickup[];
            foreach (TrainstationPickup ftrain in ftrains) {
                if(ftrain.transform.position == nextSolutionClick.position){
                    ftrain.DoOnMouseUp();
                    found = true;
                }
            }
        }
        if(!found){
            //buscar en Barrier
            Barrier[] barriersAll = FindObjectsOfType(typeof(Barrier)) as Barrier[];
            foreach (Barrier barrier in barriersAll) {
                if(barrier.transform.position == nextSolutionClick.position){
                    barrier.DoOnMouseUp();
                    found = true;
                }
            }
        }
        if(!found){
            //buscar en Speedup
            Speedup[] speedupsAll = FindObjectsOfType(typeof(Speedup)) as Speedup[];
            foreach (Speedup speedup in speedupsAll) {
                if(speedup.transform.position == nextSolutionClick.position){
                    speedup.DoOnMouseUp();
                    found = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Nothing is recorded during playback, so replayed clicks are not logged again.
    /// </summary>
    public virtual void AddClick(string gameObjectName, Vector3 pos3D, float tapTime) {
        if(!isPlayingSolution){
            SolutionClickXML p = new SolutionClickXML();
            p.position = pos3D;
            p.time = tapTime;
            p.gameObjectName = gameObjectName;
            solutionClicks.Add(p);
        }
    }
    
    /// <summary>
    /// Writes a Solution root with one Click element per session click. Its name, pos3D_x/y/z and
    /// time attributes are the ones ReadXML expects.
    /// </summary>
    public virtual void WriteXMLSolution() {
        written = true;
        print("Writing XML Solution");
        XMLWriter writer = (XMLWriter)GetComponent(typeof(XMLWriter));
        writer.StartDocument("SolutionsXML/"+Application.loadedLevelName);
        writer.WriteStartElement("Solution");
        int i;
        SolutionClickXML click = null;
        for(i=0;i < solutionClicks.Count;i++){
            click = solutionClicks[i] as SolutionClickXML;
            xmlWriter.WriteStartElement("Click");
            xmlWriter.WriteAttributeString("name", ""+click.gameObjectName);
            xmlWriter.WriteAttributeString("pos3D_x", ""+click.position.x);
            xmlWriter.WriteAttributeString("pos3D_y", ""+click.position.y);
            xmlWriter.WriteAttributeString("pos3D_z", ""+click.position.z);
            xmlWriter.WriteAttributeString("time", ""+click.time);
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.EndDocument();
        print("SolutionsXML/"+Application.loadedLevelName);
    }
    
    /// <summary>
    /// Loads SolutionsXML/&lt;level&gt; from Resources. If the asset is missing, the recording
    /// stays empty and playback fires nothing. Only the first Solution element is read.
    /// </summary>
    public virtual void ReadXML( string filename ) {
        string path = "SolutionsXML/"+filename;
        TextAsset txtAsset = (TextAsset)Resources.Load( path,  typeof(TextAsset));
        
        if (txtAsset){
            string strings = txtAsset.ToString();
            XMLParser myParser = new XMLParser();
            XMLNode strings_solutions = myParser.Parse(strings);
            UnityScript.Lang.Array solutions = (UnityScript.Lang.Array)strings_solutions["Solution"];
            XMLNode strings_click = (XMLNode)solutions[0];
            UnityScript.Lang.Array clicks = (UnityScript.Lang.Array)strings_click["Click"];
        
            int i;
            for (i = 0; i < clicks.Count; i++) {
                XMLNode temp = clicks[i] as XMLNode;
                // Attributes are read with an "@" prefix on their names.
                string string_name = (string)temp["@name"];
                string string_x = (string)temp["@pos3D_x"];
                string string_y = (string)temp["@pos3D_y"];
                string string_z = (string)temp["@pos3D_z"];
                string string_time = (string)temp["@time"];
                
                SolutionClickXML solutionClickXML = new SolutionClickXML();
                solutionClickXML.position = new Vector3( UnityScript.Lang.UnityBuiltins.parseFloat(string_x),
                        UnityScript.Lang.UnityBuiltins.parseFloat(string_y),
                        UnityScript.Lang.UnityBuiltins.parseFloat(string_z));
                solutionClickXML.time = UnityScript.Lang.UnityBuiltins.parseFloat(string_time);
                
                solutionClickXML.gameObjectName = string_name;
                recordedSolutionClicks.Add(solutionClickXML);
                
                
            }
        }
    }

    /// <summary>
    /// Restarts replay from the first recorded click at time zero.
    /// </summary>
    public virtual void PlaySolution() {
        solutionTime = 0;
        isPlayingSolution = true;
        nextXMLClickIndex = 0;
    }
    
    public virtual bool IsPlayingSolution() {
        return isPlayingSolution;
    }
    
    public virtual void SetIsPlayingsolution( bool playing ) {
        isPlayingSolution = playing;
    }
}
