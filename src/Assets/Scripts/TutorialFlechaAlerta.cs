/*
 * Draws a tutorial arrow at a fraction of the screen size, aligned by flecha_anchor, and bobs it
 * with localized alert text. Start sizes and places the rect. OnGUI starts its clock on the first
 * unpaused call, shows the arrow after delayFlecha seconds and hides it four seconds later.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialFlechaAlerta : MonoBehaviour
{
	public bool showFlecha = false;
	public int delayFlecha=1;
	public Texture flecha_tex;
	public float position_x;
	public float position_y;
	public TextAnchor flecha_anchor;
	
	public string alert_text;
	
	private Rect flecha_rect;
	private float flecha_rect_y;

	private bool showing_flecha;
	private float flecha_w;
	private float flecha_h;
	private float start_time;
	private bool started;
	private bool started2;

	public void Start ()
	{
		started = false;
		showing_flecha = false;
		//Flecha
		float flecha_x = position_x * Screen.width;
		float flecha_y = position_y * Screen.height;
		
		flecha_w = Screen.width * 0.12f;
		flecha_h = flecha_w * flecha_tex.height / flecha_tex.width;
		
		// The anchor names the arrow point sitting on the target: on 800x600 with position 0.5,
		// 0.5 and a 96x48 arrow, LowerCenter gives (352, 252).
		switch(flecha_anchor){
			case TextAnchor.LowerCenter:
				flecha_x -= flecha_w/2;
				flecha_y -= flecha_h;
				break;
			case TextAnchor.LowerLeft:
				flecha_x -= 0;
				flecha_y -= flecha_h;
				break;
			case TextAnchor.LowerRight:
				flecha_x -= flecha_w;
				flecha_y -= flecha_h;
				break;
			case TextAnchor.MiddleCenter:
				flecha_x -= flecha_w/2;
				flecha_y -= flecha_h/2;
				break;
			case TextAnchor.MiddleLeft:
				flecha_x -= 0;
				flecha_y -= flecha_h/2;
				break;
			case TextAnchor.MiddleRight:
				flecha_x -= flecha_w;
				flecha_y -= flecha_h/2;
				break;			
			case TextAnchor.UpperCenter:
				flecha_x -= flecha_w/2;
				flecha_y -= 0;
				break;
			case TextAnchor.UpperLeft:
				flecha_x -= 0;
				flecha_y -= 0;
				break;
			case TextAnchor.UpperRight:
				flecha_x -= flecha_w;
				flecha_y -= 0;
				break;
		}
		flecha_rect = new Rect(flecha_x, flecha_y, Screen.width * 0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);
		showing_flecha = true;
	}

	public void OnGUI ()
	{
		if(Time.timeScale > 0 && showFlecha && showing_flecha){
			if(!started){
				start_time = Time.time;
				started = true;
			}
			if(Time.time - start_time > delayFlecha){
				if(!started2){
					flecha_rect_y = flecha_rect.y;
					WorldUpdater.createTutorialText(LocaleManager.getLiteral(alert_text));
					started2 = true;
				}
				flecha_rect.y = flecha_rect_y+(Screen.height * 0.01f * Mathf.Cos(Time.time*10));
				GUI.DrawTexture (flecha_rect, flecha_tex);
			}
			// With delayFlecha 1 the arrow is visible between 1 and 5 seconds of unpaused time.
			if(Time.time - start_time > delayFlecha + 4 ) showing_flecha = false;
		}
	}

	public void Main ()
	{
	}
}
