/*
 * Scrolls every listed texture property on one renderer material each frame, adding USpeed and
 * VSpeed per second to its offset. It prints an error when the material index or a texture is
 * missing.
 */
using System;
using UnityEngine;
[Serializable]
public class UVAnimation : MonoBehaviour
{
	public float USpeed;
	public float VSpeed;
	public int numMaterial=0;
	public String[] typeTextureNames;
	public virtual void Update (){
		if (numMaterial >= 0 && numMaterial < renderer.materials.Length) {
			for (int n = 0; n < typeTextureNames.Length; n++) {
				if (renderer.materials[numMaterial].GetTexture(typeTextureNames[n])) {
					Vector2 tmp = renderer.materials[numMaterial].GetTextureOffset(typeTextureNames[n]);
					// Scaled by deltaTime, so USpeed 0.5 moves half a texture width per second.
					tmp.x = tmp.x + USpeed * Time.deltaTime;
					tmp.y = tmp.y + VSpeed * Time.deltaTime;
					renderer.materials[numMaterial].SetTextureOffset(typeTextureNames[n], tmp);
				} else {
					print("Error in UVAnimation, texture " + typeTextureNames[n] + " not found");
				}
			}
		} else {
			print("Error in UVAnimation, numMaterial out of range");
		}
	}
	public virtual void Main (){
	}
}
