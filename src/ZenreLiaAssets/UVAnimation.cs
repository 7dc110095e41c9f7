using System;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class UVAnimation : MonoBehaviour
{
	public float USpeed;
	public float VSpeed;
	public int numMaterial=0;
	public String[] typeTextureNames;
	public virtual void Update (){
		if (((numMaterial >= 0) && (numMaterial < renderer.materials.Length))) {
			{
				int n = 0;
				for (; (n < typeTextureNames.Length); n++) {
					if ((renderer.materials[numMaterial].GetTexture(typeTextureNames[n]))) {
						Vector2 tmp = renderer.materials[numMaterial].GetTextureOffset(typeTextureNames[n]);
						tmp.x = (tmp.x + (USpeed * Time.deltaTime));
						tmp.y = (tmp.y + (VSpeed * Time.deltaTime));
						renderer.materials[numMaterial].SetTextureOffset(typeTextureNames[n], tmp);
					} else {
						print((((("Error in UVAnimation, texture " + typeTextureNames[n]) + " not found")) as String));
					}
				}
			}
		} else {
			print(("Error in UVAnimation, numMaterial out of range" as String));
		}
	}
	public virtual void Main (){
	}
}
