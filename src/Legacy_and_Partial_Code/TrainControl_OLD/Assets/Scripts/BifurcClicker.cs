using System;
using UnityEngine;

// The clickable root of a switch: holds the hilight_plane, the switch (Railway_2x2_bifurc, below it) and its lever child "lever".
[Serializable]
public class BifurcClicker : MonoBehaviour
{
	public bool showFlecha;
	public float delayFlecha = 1.0f;
	public string flechaText = "";
	
	[NonSerialized]
	private static Texture flecha_tex;
	private Rect flecha_rect;
	private float flecha_rect_y;
	private bool showing_flecha;
	private float start_time;
	private bool started;
	private Railway bifurc;
	private SolutionRecorder solutionRecorder;
	
	public virtual void Start()
	{
		if(showFlecha)
		{
			started = false;
			if(flecha_tex == null)
				flecha_tex = (Texture)Resources.Load("Textures/flecha");
			flecha_rect = new Rect(0, 0, Screen.width * 0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);
			showing_flecha = true;
			start_time = Time.time;
		}
		bifurc = GetComponentInChildren<Railway_2x2_bifurc>();
		bifurc.setPalanca(transform.Find("lever").gameObject);
		solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
	}
	
	public virtual void OnGUI()
	{
		if(Time.timeScale > 0 && showing_flecha && !WorldUpdater.finished && Time.time - start_time > delayFlecha)
		{
			if(!started)
			{
				Vector3 pos = GameObject.Find("Main Camera").camera.WorldToScreenPoint(transform.position);
				flecha_rect.x = pos.x - flecha_rect.width / 2;
				flecha_rect.y = Screen.height - pos.y - flecha_rect.height;
				flecha_rect_y = flecha_rect.y;
				if(flechaText.Length > 0)
					WorldUpdater.createTutorialText(flechaText);
				else
					WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_BIFURC"));
				started = true;
			}
			flecha_rect.y = flecha_rect_y + Screen.height * 0.01f * Mathf.Cos(Time.time * 10);
			GUI.DrawTexture(flecha_rect, flecha_tex);
		}
	}
	
	public virtual void stopFlecha()
	{
		showing_flecha = false;
		WorldUpdater.destroyTutorial();
	}
	
	public virtual void OnMouseUp()
	{
		if(!solutionRecorder.IsPlayingSolution())
		{
			DoOnMouseUp();
			solutionRecorder.AddClick(gameObject.name, transform.position, Time.realtimeSinceStartup - WorldUpdater.start_time);
		}
	}
	
	public virtual void DoOnMouseUp()
	{
		bifurc.changeState();
		stopFlecha();
	}
}
