/*
 * Moves this object every frame on its local X and Z axes at the set speeds per second.
 */
using UnityEngine;

public class ModularTerrainCloudsControl : MonoBehaviour {
	[Range(-10,10)]
	public float cloudsMoveSpeed_x;
	[Range(-10,10)]
	public float cloudsMoveSpeed_z;

	void Update () {
		gameObject.transform.Translate (cloudsMoveSpeed_x * Time.deltaTime, 0, cloudsMoveSpeed_z *Time.deltaTime);
	}
}
