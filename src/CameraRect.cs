/*
 * Draws an editor wire box the size of the main orthographic camera's view, centered on this
 * object, while showRect is on.
 */
using UnityEngine;

public class CameraRect : MonoBehaviour {
	public Color color = Color.cyan;
	public bool showRect = true;
	void OnDrawGizmos() {
		if (showRect) {
			float cameraHeight = Camera.main.orthographicSize * 2f;
			Gizmos.color = color;
			Gizmos.DrawWireCube(transform.position,new Vector3(cameraHeight*Camera.main.aspect,cameraHeight));
		}
	}
}
