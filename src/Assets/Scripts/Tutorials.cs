/*
 * Static language indices, with LANG_EN defaulting to 0, and a demo string.
 */
using System;
using UnityEngine;

[Serializable]
public class Tutorial : MonoBehaviour
{
	[NonSerialized]
	public static int LANG_EN;
	[NonSerialized]
	public static int LANG_ES = 1;
	[NonSerialized]
	public static String demo = "camión";

	public virtual void Main ()
	{
	}
}
