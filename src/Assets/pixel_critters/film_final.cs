/*
 * Plays a timed end-of-scene cutscene drawn with immediate-mode GUI. A background card spins and
 * shrinks into place, two groups of character sprites slide in from the screen sides, and one or
 * two speech bubbles fade in and out before the scene hands off to MainMenu. Start computes every
 * screen rectangle once and launches iTween value tweens that call back updatePostal and
 * updatePersonatjes, which only store animation fields. OnGUI reads the real time since Start to
 * pick the current phase, adjusts those same fields and draws everything. finalizar is reached
 * from a mouse release or when the timeline runs out, and a flag makes the level load happen once.
 */
using System;
using UnityEngine;
[Serializable]
public class FilmFinal : MonoBehaviour
{
    public Texture background;
    public Texture personaje1;
    public Texture personaje2;
    public Texture personaje3;
    public Texture personaje4;
    public Texture personaje5;
    public Texture personaje6;
    /// <summary>
    /// Keys passed to LocaleManager.getLiteral, not the displayed text itself.
    /// </summary>
    public string texto1;
    public string texto2;
    /// <summary>
    /// Left edge of each bubble as a fraction of screen width; both bubbles sit at the top of the
    /// screen.
    /// </summary>
    public float bocadillo_pos;
    public float bocadillo2_pos;
    /// <summary>
    /// When true the timeline adds a slide-out and slide-in of the characters and a second bubble
    /// after texto1, nearly doubling its length; when false only texto1 is shown.
    /// </summary>
    public bool alternar_personajes;
    /// <summary>
    /// Chooses MainMenu.loadNextLevel over MainMenu.loadLevel in finalizar.
    /// </summary>
    public bool es_final;
    /// <summary>
    /// Seconds each bubble stays at full opacity, between a one-second fade in and a one-second
    /// fade out; every later phase of OnGUI's timeline shifts with it.
    /// </summary>
    public int text_time;
    private Rect rect_full;
    /// <summary>
    /// Centered on the origin because OnGUI draws it under a matrix that moves the origin to the
    /// screen center, so rotation and scale pivot about the card's middle.
    /// </summary>
    private Rect rect_image;
    private Rect rect_shadow;
    /// <summary>
    /// Taken from realtimeSinceStartup, so the timeline ignores Time.timeScale.
    /// </summary>
    private float time_start;
    /// <summary>
    /// Set by the first finalizar call so later calls return without loading again.
    /// </summary>
    private bool enviado;
    private Texture bocadillo_tex;
    private Rect bocadillo_rect;
    private Texture bocadillo2_tex;
    private Rect bocadillo2_rect;
    private Rect pers1_rect;
    private Rect pers2_rect;
    private Rect pers3_rect;
    private Rect pers4_rect;
    private Rect pers5_rect;
    private Rect pers6_rect;
    /// <summary>
    /// Card pose written by updatePostal; angle is in radians and is converted to degrees only when
    /// building the GUI matrix.
    /// </summary>
    private float min_angle;
    private float max_angle;
    private float angle;
    private float alpha;
    private float scale;
    /// <summary>
    /// 0 means the characters are fully off screen and transparent, 1 means they are in their rects
    /// and opaque.
    /// </summary>
    private float personatjes_pos;
    private int current_pers;
    /// <summary>
    /// Defaults for a fresh component; Unity replaces the public ones with serialized Inspector
    /// values after construction.
    /// </summary>
    public FilmFinal()
    {
        texto1 = string.Empty;
        texto2 = string.Empty;
        bocadillo_pos = 0.2f;
        bocadillo2_pos = 0.2f;
        this.text_time = 4;
        this.current_pers = 1;
    }
    [NonSerialized]
    public static TextAnchor default_anchor = TextAnchor.MiddleCenter;
    public virtual void Start ()
    {
        LocaleManager.loadCurrentLocale();
        this.current_pers = 1;
        // A stored 0 mutes and pauses all audio; any other value, or no stored key (default 1),
        // turns audio on.
        int audio_status = PlayerPrefs.GetInt("GameAudio",1);
        if (audio_status == 0)
        {
            AudioListener.volume = 0;
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.volume = 1;
            AudioListener.pause = false;
        }
        // Start tilt is a random angle between 0 and -pi/4 radians (-45 degrees) and end tilt a
        // small random angle between 0 and about 3.75 degrees, so each run lands the card slightly
        // differently.
        this.min_angle = -0.7853982f * UnityEngine.Random.value;
        this.max_angle = 0.06544985f * UnityEngine.Random.value;
        this.enviado = false;
        // Card takes 80% of screen width with height from the texture's aspect ratio; an 800 px
        // screen and a 1024x768 background give 640x480, placed at (-320, -240).
        float width = UnityEngine.Screen.width * 0.8f;
        float height = (width * this.background.height) / this.background.width;
        float x = -width / 2;
        float y = -height / 2;
        this.rect_image = new Rect(x, y, width, height);
        this.rect_full = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        this.time_start = Time.realtimeSinceStartup;
        this.rect_shadow = new Rect(0, (UnityEngine.Screen.height * 0.65f), UnityEngine.Screen.width, ((UnityEngine.Screen.height * 0.3f)));
        // personatjes
        if (this.personaje1 != null)
        {
            // Each character is 90% of screen height, width from its aspect ratio, bottom edge on
            // the screen bottom; its center x is the screen center plus a multiple of one eighth
            // of the card width (-4, -2.5, -1.1, +0.3, +1.8, +3.1 for characters 1 to 6), so the
            // row spans the card.
            height = (UnityEngine.Screen.height * 0.9f);
            width = ((this.personaje1.width * height) / this.personaje1.height);
            this.pers1_rect = new Rect(((UnityEngine.Screen.width / 2) - ((4 * this.rect_image.width) / 8)) - (width / 2), ((UnityEngine.Screen.height - height)), width, height);
        }
        if (this.personaje2 != null)
        {
            height = ((UnityEngine.Screen.height * 0.9f));
            width = ((this.personaje2.width * height) / this.personaje2.height);
            this.pers2_rect = new Rect(((UnityEngine.Screen.width / 2) - ((2.5f * this.rect_image.width) / 8)) - (width / 2), (UnityEngine.Screen.height - height), width, height);
        }
        if (this.personaje3 != null)
        {
            height = ((UnityEngine.Screen.height * 0.9f));
            width = ((this.personaje3.width * height) / this.personaje3.height);
            this.pers3_rect = new Rect(((UnityEngine.Screen.width / 2) - ((1.1f * this.rect_image.width) / 8)) - (width / 2), (UnityEngine.Screen.height - height), width, height);
        }
        if (this.personaje4 != null)
        {
            height = ((UnityEngine.Screen.height * 0.9f));
            width = ((this.personaje4.width * height) / this.personaje4.height);
            this.pers4_rect = new Rect(((UnityEngine.Screen.width / 2) + ((0.3f * this.rect_image.width) / 8)) - (width / 2), (UnityEngine.Screen.height - height), width, height);
        }
        if (this.personaje5 != null)
        {
            height = ((UnityEngine.Screen.height * 0.9f));
            width = ((this.personaje5.width * height) / this.personaje5.height);
            this.pers5_rect = new Rect(((UnityEngine.Screen.width / 2) + ((1.8f * this.rect_image.width) / 8)) - (width / 2), (UnityEngine.Screen.height - height), width, height);
        }
        if (this.personaje6 != null)
        {
            height = ((UnityEngine.Screen.height * 0.9f));
            width = ((this.personaje6.width * height) / this.personaje6.height);
            this.pers6_rect = new Rect(((UnityEngine.Screen.width / 2) + ((3.1f * this.rect_image.width) / 8)) - (width / 2), (UnityEngine.Screen.height - height), width, height);
        }
        // bocadillo
        this.bocadillo_tex = ((Texture)Resources.Load("postals/bocadillo"));
        // Bubbles are half the screen wide, with height from the bubble texture's aspect ratio;
        // both textures come from Resources rather than the Inspector.
        width = (UnityEngine.Screen.width * 0.5f);
        height = ((this.bocadillo_tex.height * width) / this.bocadillo_tex.width);
        this.bocadillo_rect = new Rect((UnityEngine.Screen.width * this.bocadillo_pos), 0, width, height);
        this.bocadillo2_tex = ((Texture)Resources.Load("postals/bocadillo2"));
        width = UnityEngine.Screen.width * 0.5f;
        height = ((this.bocadillo2_tex.height * width) / this.bocadillo2_tex.width);
        this.bocadillo2_rect = new Rect(UnityEngine.Screen.width * this.bocadillo2_pos, 0, width, height);
        // Applies the tween's starting pose before the first OnGUI, so the first frame shows the
        // card at scale 3 and alpha 0 rather than scale 0.
        this.updatePostal(0);
        // One-second ease-out tween feeding 0 to 1 into updatePostal; on completion
        // postalAnimComplete starts the characters' tween.
        iTween.ValueTo(this.gameObject, new Boo.Lang.Hash {{"from", 0f},{"to", 1f},{"onupdate", "updatePostal"},{"time", 1},{"oncomplete", "postalAnimComplete"},{"easetype", "easeOutCubic"}});
        // Characters start hidden until that second tween runs.
        this.updatePersonatjes(0);
    }
    
    /// <summary>
    /// Sets the card exactly to its final pose, then slides the characters in over two seconds.
    /// </summary>
    public virtual void postalAnimComplete ()
    {
        this.updatePostal(1);
        iTween.ValueTo(this.gameObject, new Boo.Lang.Hash {{"from", 0f},{"to", 1f},{"onupdate", "updatePersonatjes"},{"time", 2f},{"easetype", "easeOutCubic"}});
    }
    
    public virtual void updatePersonatjes (float val)
    {
        this.personatjes_pos = val;
    }
    
    public virtual void updatePostal (float val)
    {
        // val 0 gives min_angle, alpha 0, scale 3; val 1 gives max_angle, alpha 1, scale 1; val
        // 0.5 gives the halfway angle, alpha 0.5, scale 2.
        this.angle = (this.max_angle - this.min_angle) * val + this.min_angle;
        this.alpha = val;
        this.scale = (1 - val) * 2 + 1;
    }
    
    public virtual void Update ()
    {
        // A mouse or tap release at any moment skips the rest of the cutscene.
        if (Input.GetMouseButtonUp(0))
        {
            this.finalizar();
        }
    }
    
    public virtual void OnGUI ()
    {
        // With alternar_personajes and text_time 4: texto1 fades in 3-4 s, holds to 8 s, fades out
        // 8-9 s; characters slide out 9-10 s and back 10-11 s; texto2 fades in 11-12 s, holds to
        // 15 s, fades out 15-16 s; everything fades 16-17 s and the scene ends at 17 s. Without
        // it, texto1 runs the same, the fade is 9-10 s and the end is at 10 s.
        float delta_time = Time.realtimeSinceStartup - this.time_start;
        float alpha_text = 0;
        bool show_texto1 = false;
        bool show_texto2 = false;
        if (this.alternar_personajes)
        {
            // Branches test from the latest phase down, so each delta_time lands only in the first
            // bound it exceeds.
            if (delta_time >= ((2 * this.text_time) + 8) + 1)
            {
                this.finalizar();
                return;
            }
            else if (delta_time > ((2 * this.text_time) + 8))
            {
                // Final second: alpha falls from 1 to 0, fading the card through GUI.color, the
                // characters through personatjes_pos and the music through the attached
                // AudioSource volume.
                this.alpha = (((2 * this.text_time) + 8) + 1) - delta_time;
                GUI.color = new Color(this.alpha,this.alpha,this.alpha,this.alpha);
                audio.volume = this.alpha;
                this.personatjes_pos = this.alpha;
            }
            else if (delta_time > ((2 * this.text_time) + 7))
            {
                show_texto2 = true;
                alpha_text = ((2 * this.text_time) + 8) - delta_time;
            }
            else if (delta_time > (7 + this.text_time))
            {
                show_texto2 = true;
                alpha_text = delta_time - 7 - this.text_time;
                if (alpha_text > 1)
                {
                    alpha_text = 1;
                }
            }
            else if (delta_time > (6 + this.text_time))
            {
                show_texto2 = true;
                // personatjes_pos rises from 0 to 1, sliding the characters back in; alpha_text
                // stays 0 here, so the second bubble is drawn fully transparent.
                this.personatjes_pos = delta_time - 6 - this.text_time;
                this.current_pers = 2;
            }
            else if (delta_time > (5 + this.text_time))
            {
                show_texto2 = false;
                // Falls from 1 to 0, sliding the characters out between the two texts.
                this.personatjes_pos = this.text_time + 6 - delta_time;
            }
            else if (delta_time > (4 + this.text_time))
            {
                show_texto1 = true;
                alpha_text = 5 + this.text_time - delta_time;
            }
            else if (delta_time > 3)
            {
                show_texto1 = true;
                alpha_text = delta_time - 3;
                if (alpha_text > 1)
                {
                    alpha_text = 1;
                }
            }
            else
            {
                // GUI.color keeps its value across OnGUI calls, so it is reset here; middle phases
                // keep the tint the last frame left, with alpha overwritten below.
                GUI.color = Color.white;
            }
        }
        else
        {
            if (delta_time > 6 + this.text_time)
            {
                this.finalizar();
                return;
            }
            else if (delta_time > (5 + this.text_time))
            {
                this.alpha = (this.text_time + 6) - delta_time;
                GUI.color = new Color(this.alpha,this.alpha,this.alpha,this.alpha);
                audio.volume = this.alpha;
                this.personatjes_pos = this.alpha;
            }
            else if (delta_time > (4 + this.text_time))
            {
                show_texto1 = true;
                alpha_text = 5 + this.text_time - delta_time;
            }
            else if (delta_time > 3)
            {
                show_texto1 = true;
                alpha_text = delta_time - 3;
                if (alpha_text > 1)
                {
                    alpha_text = 1;
                }
            }
            else
            {
                GUI.color = Color.white;
            }
        }
        // Card alpha comes from this.alpha, driven by updatePostal during the intro and by the
        // fade-out phase at the end.
        Color temp_color = GUI.color;
        temp_color.a = this.alpha;
        GUI.color = temp_color;
        // Translates to the screen center, then rotates about z in degrees and scales, so the
        // origin-centered rect_image spins and shrinks around its own middle.
        GUI.matrix = Matrix4x4.TRS(new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0), Quaternion.identity, Vector3.one)
        * Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(this.angle * 180 / Mathf.PI, new Vector3(0, 0, 1)), Vector3.one * this.scale);
        GUI.DrawTexture(this.rect_image, this.background);
        // The right group shifts by (1 - pos) times the distance from character 6's left edge to
        // the screen edge, so at pos 0 it starts just off screen right and at 1 all three sit in
        // their rects.
        GUI.matrix = Matrix4x4.TRS(new Vector3((1 - this.personatjes_pos) * (UnityEngine.Screen.width - this.pers6_rect.xMin), 0, 0), Quaternion.identity, Vector3.one);
        temp_color = GUI.color;
        temp_color.a = this.personatjes_pos;
        GUI.color = temp_color;
        GUI.DrawTexture(this.pers4_rect, this.personaje4);
        GUI.DrawTexture(this.pers6_rect, this.personaje6);
        GUI.DrawTexture(this.pers5_rect, this.personaje5);
        // The left group is mirrored: at pos 0 the shift puts character 1's right edge on x 0,
        // just off screen left.
        GUI.matrix = Matrix4x4.TRS(new Vector3((1 - this.personatjes_pos) * (-this.pers1_rect.xMin - this.pers1_rect.width), 0, 0), Quaternion.identity, Vector3.one);
        temp_color = GUI.color;
        temp_color.a = this.personatjes_pos;
        GUI.color = temp_color;
        GUI.DrawTexture(this.pers1_rect, this.personaje1);
        GUI.DrawTexture(this.pers3_rect, this.personaje3);
        GUI.DrawTexture(this.pers2_rect, this.personaje2);
        // Reset so the bubbles draw in plain screen coordinates.
        GUI.matrix = Matrix4x4.identity;
        if (show_texto1)
        {
            temp_color = GUI.color;
            // Label text is tinted by GUI.color too, so the bubble and its text fade together.
            temp_color.a = alpha_text;
            GUI.color = temp_color;
            GUI.DrawTexture(this.bocadillo_rect, this.bocadillo_tex);
            // The text area is the top 68% of the bubble at size factor 40; texto1 takes
            // precedence if both flags are set.
            FilmFinal.showLabel(this.bocadillo_rect.x, this.bocadillo_rect.y, this.bocadillo_rect.width, this.bocadillo_rect.height * 0.68f, 40, LocaleManager.getLiteral(this.texto1));
        }
        else if (show_texto2)
        {
            temp_color = GUI.color;
            temp_color.a = alpha_text;
            GUI.color = temp_color;
            GUI.DrawTexture(this.bocadillo2_rect, this.bocadillo2_tex);
            FilmFinal.showLabel(this.bocadillo2_rect.x, this.bocadillo2_rect.y, this.bocadillo2_rect.width, this.bocadillo2_rect.height * 0.68f, 40, LocaleManager.getLiteral(this.texto2));
        }
    }
    
    public virtual void finalizar ()
    {
        if (this.enviado)
        {
            return;
        }
        // Set before loading, so a click and the timer running out in the same scene trigger only
        // one load.
        this.enviado = true;
        if (this.es_final)
        {
            MainMenu.loadNextLevel();
        }
        else
        {
            MainMenu.loadLevel();
        }
    }
    /// <summary>
    /// Draws text with a drop shadow at a size that grows with screen width: the rect is divided by
    /// scaled_size and GUI.matrix scales by it, so the label covers the same screen area while the
    /// glyphs grow. For fs 40 on a 1600 px screen, (40/80)*(1600/800) = 1.0; on 800 px it is 0.5.
    /// </summary>
    public static void showLabel (float x, float y, float w, float h, float fs, string text)
    {
        GUIStyle gs = new GUIStyle();
        gs.normal.textColor = Color.white;
        gs.alignment = FilmFinal.default_anchor;
        gs.wordWrap = true;
        float scaled_size = ((fs / 80f) * (Screen.width / 800f));
        Rect rect = new Rect(x / scaled_size, y / scaled_size, w / scaled_size, h / scaled_size);
        Matrix4x4 temp_matrix = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scaled_size);
        // After the matrix scaling the shadow offset is 0.003 of screen width in pixels, about 4.8
        // px on a 1600 px screen; the grey 40%-alpha shadow is drawn first, then black text at the
        // original rect.
        float shadow_space = (0.003f / scaled_size);
        gs.normal.textColor = new Color(0.5f, 0.5f, 0.5f, 0.4f);
        rect.x = rect.x + (Screen.width * shadow_space);
        rect.y = rect.y + (Screen.width * shadow_space);
        GUI.Label(rect, text, gs);
        gs.normal.textColor = Color.black;
        rect.x = rect.x - (Screen.width * shadow_space);
        rect.y = rect.y - (Screen.width * shadow_space);
        GUI.Label(rect, text, gs);
        // Restores the caller's matrix, then resets the anchor for the next call.
        GUI.matrix = temp_matrix;
        FilmFinal.default_anchor = TextAnchor.MiddleCenter;
    }
    
}
