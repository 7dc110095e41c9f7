/*
 * Makes an object drift around a saved rest position with Perlin noise while useNoiseInPosition is
 * on. Update counts timeNoise down and calls StartNoise(false) once it reaches zero, so a
 * StartNoise(true) call keeps the effect running for about one second. If the flag is set directly
 * while the timer is at or below zero, the next Update turns it off again. When the flag turns on,
 * the current position becomes the rest point. When it turns off, the object is put back at that
 * point.
 */
using System;
using UnityEngine;

[Serializable]
public class NoiseMovement : MonoBehaviour {

    public bool useNoiseInPosition;
    /// <summary>
    /// The flag's value from the previous frame, compared in Update to catch the frames where noise
    /// turns on or off.
    /// </summary>
    private bool usedNoiseInPositionInLastFrame;
    public float noiseAmplitude = 2.0f;
    public float noiseOscillationSpeed = 1.0f;
    private Perlin noise;
    private Vector3 initPosition;
    private float timeNoise;

    public void Start () {
        initPosition = transform.position;
        noise = new Perlin();
	}
	
	// Update is called once per frame
	public void Update () {
        // Runs every frame, so the timer keeps going negative and StartNoise(false) keeps firing
        // until StartNoise(true) resets it.
        timeNoise -= Time.deltaTime;
        if(timeNoise <= 0) StartNoise(false);

        if(useNoiseInPosition && !usedNoiseInPositionInLastFrame) initPosition = transform.position;
        else if(!useNoiseInPosition && usedNoiseInPositionInLastFrame) transform.position = initPosition;
        usedNoiseInPositionInLastFrame = useNoiseInPosition;

        if(useNoiseInPosition) {
            Vector3 noiseResult = new Vector3();
            // The three time rates differ, so the x, y and z offsets change at different speeds
            // rather than moving together.
            float time1 = Time.time * noiseOscillationSpeed * 0.1365143f;
            float time2 = Time.time * noiseOscillationSpeed * 1.2168800f;
            float time3 = Time.time * noiseOscillationSpeed * 2.5564000f;

            // The sample point includes the current, already displaced position, so each frame's
            // offset affects the next frame's sample.
            noiseResult.x = noise.Noise(time1 + transform.position.x, time1 + transform.position.y, time1 + transform.position.z);
            noiseResult.y = noise.Noise(time2 + transform.position.x, time2 + transform.position.y, time2 + transform.position.z);
            noiseResult.z = noise.Noise(time3 + transform.position.x, time3 + transform.position.y, time3 + transform.position.z);
            noiseResult *= noiseAmplitude; 
            transform.position = initPosition + noiseResult;
        }
	}

    /// <summary>
    /// Only true resets the timer, to one second; false leaves the timer unchanged.
    /// </summary>
    public void StartNoise(bool value) {
        useNoiseInPosition = value;
        if(useNoiseInPosition)
            timeNoise = 1;
    }
}
