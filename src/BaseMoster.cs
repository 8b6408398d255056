/*
 * Base component for ordinary monsters. It holds the shared animator, controller, monster table
 * and combat stats, and declares empty virtual hooks for subclasses to fill in. EnterPool hands a
 * defeated monster back to the pool and resets where it stands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseMoster : MonoBehaviour
{
    protected Animator MosterAnimator;
    protected CharacterController MosterCharacter;
    protected MosterData mosterData;
    public int Hp;
    protected float Speed;
    protected int Def;
    protected int Atk;
    protected bool isBoss;
    public enum MosterState
    {
        Stunned, Police, FollowUp, BackZone, Atk, WoundAndDie
    }

    /// <summary>
    /// Caches the Animator and CharacterController on this object and loads the monster table, so
    /// it must run before mosterData is indexed.
    /// </summary>
    protected void Init ()
    {
        MosterAnimator = GetComponent<Animator> ();
        mosterData = JsonMgr.Instance.LoadData<MosterData> ("MosterData", JsonType.LitJson);
        MosterCharacter = GetComponent<CharacterController> ();

    }
    public virtual void Wound (int damage)
    {

    }
    public virtual void MosterAtk ()
    {

    }
    public virtual void Die ()
    {

    }
    public virtual void Move ()
    {

    }
    public virtual void Back (Vector3 InitPosition, Quaternion InitRotation)
    {

    }
    public virtual void Idle ()
    {

    }
    //对象销毁等待
    public IEnumerator EnterPool (Vector3 position, Quaternion rotation)
    {
        // After two seconds the object is given to the pool, and only then moved back to the
        // passed position and rotation.
        yield return new WaitForSeconds (2);
        Pool.Instance.SetObj (gameObject.name, gameObject);
        transform.position = position;
        transform.rotation = rotation;
    }
}
