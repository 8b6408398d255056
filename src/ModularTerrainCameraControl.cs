/*
 * Moves this object every frame by the three speeds in units per second along its own local axes.
 */
using UnityEngine;

public class ModularTerrainCameraControl : MonoBehaviour {
	[Range(-100,100)]
	public float cameraMoveSpeed_x;
	[Range(-100,100)]
	public float cameraMoveSpeed_y;
	[Range(-100,100)]
	public float cameraMoveSpeed_z;

	void Update () {
		// Scaling by deltaTime keeps the speed per second independent of frame rate.
		gameObject.transform.Translate (cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime, cameraMoveSpeed_z *Time.deltaTime);
	}
}
