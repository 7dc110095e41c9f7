/*
 * Plays the attached audio when a Player-tagged collider enters, unless that collider's
 * TrainMovement is marked as a wagon.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayAudioOnTrain : MonoBehaviour
{
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			TrainMovement mover;
			mover = other.GetComponent<TrainMovement>();
			if(!mover.is_wagon)
				audio.Play();
		}
	}
}
