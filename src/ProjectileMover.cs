/*
 * Drives a projectile: it picks its damage from its tag, spawns a muzzle effect, then moves at a
 * fixed velocity each physics step until it hits something or five seconds pass. On the first
 * collision it freezes, spawns a hit effect at the contact point, unparents the Detached objects
 * and destroys itself. Each spawned effect is destroyed after its particle duration.
 */
using UnityEngine;

public class ProjectileMover : MonoBehaviour
{
    public float speed = 15f;
    public float hitOffset = 0f;
    public bool UseFirePointRotation;
    public Vector3 rotationOffset = new Vector3(0, 0, 0);
    public GameObject hit;
    public GameObject flash;
    private Rigidbody rb;
    public GameObject[] Detached;
    public int SkillDamage;

    private Vector3 Direction;

    void Awake()
    {
        // Only the tags Skill1 and Skill2 override SkillDamage; any other tag keeps the value set
        // in the inspector.
        if (this.gameObject.tag == "Skill1")
        {
            SkillDamage = 10;
        }
        if (this.gameObject.tag == "Skill2")
        {
            SkillDamage = 25;
        }

    }


    private void Start() {
        // The direction is read once from the object tagged Player, so later turns of that object
        // do not steer the projectile; a scene with no such object throws here.
        Direction = GameObject.FindGameObjectWithTag("Player").transform.forward;
        rb = GetComponent<Rigidbody>();
        if (flash != null)
        {
            //Instantiate flash effect on projectile position
            var flashInstance = Instantiate(flash, transform.position, Quaternion.identity);
            flashInstance.transform.forward = gameObject.transform.forward;

            //Destroy flash effect depending on particle Duration time
            var flashPs = flashInstance.GetComponent<ParticleSystem>();
            if (flashPs != null)
            {
                Destroy(flashInstance, flashPs.main.duration);
            }
            else
            {
                // Without a particle system on the root, the first child's system sets the
                // lifetime, so such a prefab needs at least one child.
                var flashPsParts = flashInstance.transform.GetChild(0).GetComponent<ParticleSystem>();
                Destroy(flashInstance, flashPsParts.main.duration);
            }  
        }
        // Caps the lifetime at five seconds when nothing is hit.
        Destroy(gameObject,5);//Destroy bullet after 5 seconds
    }

    void FixedUpdate()
    {
        // Velocity is set again on every physics step; once speed is zero after a hit, the
        // Rigidbody is no longer pushed.
        if (speed != 0)
        {
            rb.velocity = Direction * speed;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        //Lock all axes movement and rotation
        rb.constraints = RigidbodyConstraints.FreezeAll;
        // Zeroing speed also stops FixedUpdate from setting velocity again in the same frame.
        speed = 0;

        ContactPoint contact = collision.contacts[0];
        // Rotation that turns the effect's up axis onto the surface normal.
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
        // The effect is pushed off the surface by hitOffset along the normal; at 0 it sits exactly
        // on the contact point.
        Vector3 pos = contact.point + contact.normal * hitOffset;

        if (hit != null)
        {
            var hitInstance = Instantiate(hit, pos, rot);
            // The rotation is chosen in order: the projectile's own rotation turned 180 degrees
            // about Y, else a non-zero rotationOffset, else facing along the surface normal.
            if (UseFirePointRotation) { hitInstance.transform.rotation = gameObject.transform.rotation * Quaternion.Euler(0, 180f, 0); }
            else if (rotationOffset != Vector3.zero) { hitInstance.transform.rotation = Quaternion.Euler(rotationOffset); }
            else { hitInstance.transform.LookAt(contact.point + contact.normal); }

            //Destroy hit effects depending on particle Duration time
            var hitPs = hitInstance.GetComponent<ParticleSystem>();
            if (hitPs != null)
            {
                Destroy(hitInstance, hitPs.main.duration);
            }
            else
            {
                var hitPsParts = hitInstance.transform.GetChild(0).GetComponent<ParticleSystem>();
                Destroy(hitInstance, hitPsParts.main.duration);
            }
        }

        //Destroy all bullet child objects "Detached" when collision.
        foreach (var detachedPrefab in Detached)
        {
            if (detachedPrefab != null)
            {
                // Unparenting lets these objects outlive the Destroy of the projectile below, for
                // example so trails can finish.
                detachedPrefab.transform.parent = null;
            }
        }

        Destroy(gameObject);
    }
}
