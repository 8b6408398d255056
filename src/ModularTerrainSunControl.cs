/*
 * Rotates this object every frame by the set degrees per second around its local X and Y axes.
 */
using UnityEngine;

public class ModularTerrainSunControl : MonoBehaviour {
	[Range(-10,10)]
	public float sunRotationSpeed_x;
	[Range(-10,10)]
	public float sunRotationSpeed_y;

	void Update () {
		gameObject.transform.Rotate (sunRotationSpeed_x * Time.deltaTime, sunRotationSpeed_y * Time.deltaTime, 0);
	}
}
