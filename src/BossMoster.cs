/*
 * Base component for bosses, with boss states and empty virtual hooks. BossEnterPool returns any
 * object to the pool after a delay, whether that is the boss or one of its effects. It shows
 * VictoryPanel only when the returned object is the boss itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossMoster : MonoBehaviour
{
    protected Animator MosterAnimator;
    protected CharacterController MosterCharacter;
    protected MosterData mosterData;

    public int Hp;
    protected float Speed;
    protected int Def;
    protected int Atk;
    protected bool isBoss;
    public enum BossState
    {
        Stunned, ChooseSkill, FollowUp, Atk, WoundAndDie
    }
    /// <summary>
    /// Caches the Animator and CharacterController and loads the monster table, so it has to run
    /// before mosterData is indexed.
    /// </summary>
    protected void Init ()
    {
        MosterAnimator = GetComponent<Animator> ();
        mosterData = JsonMgr.Instance.LoadData<MosterData> ("MosterData", JsonType.LitJson);
        MosterCharacter = GetComponent<CharacterController> ();

    }

    public virtual void Die ()
    {

    }
    public virtual void Wound (int Damage)
    {

    }
    public virtual void Move ()
    {

    }
    public virtual void BossAtk ()
    {

    }
    public virtual void idle ()
    {

    }
    public virtual void Skills ()
    {

    }
    public virtual void ChangeState ()
    {

    }
    //对象销毁等待
    public IEnumerator BossEnterPool (string name, GameObject obj, float time = 0.3f)
    {
        yield return new WaitForSeconds (time);
        Pool.Instance.SetObj (name, obj);
        // The comparison separates the boss returning itself from its pooled effects, so only the
        // boss's own return shows VictoryPanel.
        if (obj == gameObject)
            UIManager.Instance.ShowPanel<VictoryPanel> (false);
    }
}
