/*
 * Vector helpers: a tolerant 2D equality check and an estimate of a sprite object's size in canvas
 * reference units.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectUtils {

	public static bool V2Equal(Vector2 a, Vector2 b){
		// Squared-distance test, so vectors within 0.01 units count as equal.
		return Vector2.SqrMagnitude(a - b) < 0.0001f; 
	}

	public static Vector3 CalculateObjectSize(GameObject target, CanvasScaler canvasScaler){
		Vector3 finalSize = new Vector3();
		//1.
		//get sprite dimensions
		Sprite sprite = target.GetComponent<SpriteRenderer>().sprite;
		float ratio = sprite.bounds.size.x / sprite.bounds.size.y;
		
		//2.
		//get object width
		float uiWidth = sprite.bounds.size.x / Camera.main.orthographicSize * canvasScaler.referenceResolution.x / 2 * target.transform.localScale.x / Camera.main.aspect;
		// Height follows from the width and the sprite's width-to-height ratio.
		float uiHeight = uiWidth / ratio;
		finalSize = new Vector2(uiWidth, uiHeight);

			
		//3.
		return finalSize;

	}
}
