/*
 * Scrolls a texture each frame by adding scrollSpeed times frame time to a running offset; for
 * example, speed (0.5, 0) at 60 fps moves it about 0.0083 per frame.
 */
using UnityEngine;

/// <summary>
/// A simple class for scrolling a material by modifying the UV coordinates on a mesh. 
/// </summary>

public sealed  class UVScrollMaterialOverTime : MonoBehaviour
{
	public int materialIndex	= 0;
	public Vector2 scrollSpeed	= Vector2.zero;
	public string textureName	= "_MainTex";
	
	Vector2 uvOffset			= Vector2.zero;
	
	void Update() 
	{
		uvOffset += (scrollSpeed * Time.deltaTime);
		if(renderer.enabled && renderer.materials[materialIndex] != null )
		{
			renderer.materials[materialIndex].SetTextureOffset( textureName, uvOffset );	
		}
	}	
}
