using System;
using UnityEngine;

// The clickable root of a switch, as a traffic light's clicker: it holds the hilight_plane, the switch (Railway_2x2_bifurc, below it) and its lever child "lever".
[Serializable]
public class BifurcClicker : SemaforoClicker
{
	private Railway bifurc;
	
	public override void Start()
	{
		// An empty arrow text gets the switch tutorial literal; it is filled in before base.Start
		// runs.
		if(flechaText.Length == 0)
			flechaText = LocaleManager.getLiteral("TUTORIAL_BIFURC");
		base.Start();
		bifurc = GetComponentInChildren<Railway_2x2_bifurc>();
		// changeState reads the lever's animation, so the child "lever" must exist and be handed
		// over before any click.
		bifurc.setPalanca(transform.Find("lever").gameObject);
	}
	
	public override void DoOnMouseUp()
	{
		bifurc.changeState();
		stopFlecha();
	}
}
