/*
 * Destroys its GameObject after the particle system's duration plus its start lifetime multiplier,
 * counted from Awake.
 */
using UnityEngine;

public class AutoDestroyPS: MonoBehaviour
{
    private float timeLeft;

    void Awake () {
        var ps = GetComponent<ParticleSystem> ().main;
        timeLeft = ps.startLifetimeMultiplier  + ps.duration ;
        Destroy(this.gameObject, timeLeft);
    }
}
