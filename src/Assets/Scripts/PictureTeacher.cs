/*
 * Holds one inspector flag, showPictureTeacher; its Start and Update do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PictureTeacher : MonoBehaviour
{
	public bool showPictureTeacher;
	
	public void Start()
	{
	}
	
	public void Update()
	{
	}
}
