/*
 * Drives the tint of a highlight plane's material through its "_TintColor" shader property and
 * plays matching sounds. Callers trigger states with setClick, setError, setEnabled, setDisabled
 * or blink; Update then animates the tint each frame, and a running click or error flash takes
 * precedence over blinking. The error sound is one static clip loaded from Resources and shared by
 * all instances.
 */
using System;
using UnityEngine;
[Serializable]
public class HighlightPlane : MonoBehaviour
{
    /// <summary>
    /// True while a click or error flash runs; time_click holds its remaining seconds.
    /// </summary>
    private bool animacion;
    private float time_click;
    private Color grey;
    private Color hightlight_color;
    private Color default_color;
    public AudioClip click_clip;
    public AudioClip activate_clip;
    [NonSerialized]
    private static AudioClip error_clip;
    public bool is_enabled;
    private bool is_blinking;
    private float blink_time;
    public HighlightPlane ()
    {
        this.is_enabled = true;
    }
    
    public virtual void Awake ()
    {
        // Grey marks the disabled state and the blink-off step; the orange default is the normal
        // enabled tint.
        this.grey = new Color(0.2f, 0.2f, 0.2f, 0.7f);
        this.default_color = new Color(0.96f, 0.35f, 0f, 0.85f);
        this.renderer.material.SetColor("_TintColor", this.default_color);
    }
    
    public virtual void Start ()
    {
        if (HighlightPlane.error_clip == null)
        {
            HighlightPlane.error_clip = ((AudioClip)Resources.Load("Audio/error", typeof(AudioClip)));
        }
    }
    
    public virtual void Update ()
    {
        float alpha;
        if (this.animacion)
        {
            // A flash lasts 0.2 s: solid highlight for the first 0.05 s, then a lerp toward grey,
            // so 0.075 s left gives 0.5, halfway. The tint stays near grey until another call sets
            // it.
            if (this.time_click > 0)
            {
                if (this.time_click < 0.15f)
                {
                    alpha = 1 - (this.time_click / 0.15f);
                    this.renderer.material.SetColor("_TintColor", Color.Lerp(this.hightlight_color, this.grey, alpha));
                }
                else
                {
                    this.renderer.material.SetColor("_TintColor", this.hightlight_color);
                }
                this.time_click -= Time.deltaTime;
            }
            else
            {
                this.animacion = false;
            }
        }
        else if (this.is_blinking)
        {
            // Blinking runs on Time.time for 2 s and then restores the default; if a flash
            // interrupts, the blink clock keeps running.
            float elapsed_time = (Time.time - this.blink_time);
            if (elapsed_time > 2)
            {
                this.is_blinking = false;
                this.renderer.material.SetColor("_TintColor", this.default_color);
            }
            else
            {
                // Switches every 0.2 s: t 0 (first 0.2 s) is grey, t 1 orange, and so on, ending
                // on orange at t 9.
                int t = ((int)(elapsed_time * 5));
                if ((t % 2) != 0)
                {
                    this.renderer.material.SetColor("_TintColor", this.default_color);
                }
                else
                {
                    this.renderer.material.SetColor("_TintColor", this.grey);
                }
            }
        }
    }
    
    public virtual void debug ()
    {
        Debug.Log("high = " + this.is_enabled + " " + this.renderer.material.GetColor("_TintColor"));
    }
    
    public virtual void setError ()
    {
        this.hightlight_color = Color.red;
        this.time_click = 0.2f;
        this.animacion = true;
        AudioSource.PlayClipAtPoint(HighlightPlane.error_clip, this.transform.position);
    }
    
    public virtual void setClick ()
    {
        this.hightlight_color = Color.white;
        this.time_click = 0.2f;
        this.animacion = true;
        AudioSource.PlayClipAtPoint(this.click_clip, this.transform.position);
    }
    
    public virtual void setDisabled ()
    {
        this.renderer.material.SetColor("_TintColor", this.grey);
        this.is_enabled = false;
    }
    
    public virtual void setEnabled ()
    {
        // The activation sound plays only on a disabled-to-enabled change; the tint is restored on
        // every call.
        if (!this.is_enabled)
        {
            if (this.activate_clip != null)
            {
                AudioSource.PlayClipAtPoint(this.activate_clip, this.transform.position);
            }
            this.is_enabled = true;
        }
        this.renderer.material.SetColor("_TintColor", this.default_color);
    }
    
    public virtual void blink ()
    {
        Debug.Log("blink.......");
        this.is_blinking = true;
        this.blink_time = Time.time;
    }
    
}
