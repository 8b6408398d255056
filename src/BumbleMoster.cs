/*
 * Controls a small flying monster that moves with a NavMeshAgent. Each Update first lets
 * ChangeCurrentState pick a state from the player's distance, direction and speed and from the
 * spawn point. It then runs that state's action: idle, patrol along PolicePosition, chase, attack
 * or return home. Stats load from the Bumble row on every enable. The spawn pose saved in Start is
 * where EnterPool puts the monster back after death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BumbleMoster : MonoBehaviour
{
    private MosterData mosterData;
    private Animator MosterAnimator;
    private NavMeshAgent MosterAgent;
    private MosterInfo mosterinfo;
    private GameObject obj;
    public int Hp;
    public int InitHp;
    public float Speed;
    public int Def;
    public int NowDef;
    private float DistanceToPlayer;
    /// <summary>
    /// Makes Die run once per life; cleared on enable.
    /// </summary>
    public bool isDie;
    /// <summary>
    /// Patrol points in world space, visited in order and looped; AddVector3 appends to it.
    /// </summary>
    public List<Vector3> PolicePosition = new List<Vector3>();
    public bool isPatrol;
    /// <summary>
    /// Current patrol target, written back from MosterPolice on each patrol frame; -1 marks an
    /// empty route.
    /// </summary>
    public int PatrolIndex;
    /// <summary>
    /// Recorded once in Start; BackZone walks back to it and EnterPool restores it.
    /// </summary>
    public Vector3 MosterInitPosition;
    public Quaternion MosterInitRotation;
    public int Atk;
    private MosterAgentState CurrentState;
    public float distance = 0.1f;
    public bool isBoss;
    public enum MosterAgentState
    {
        Stunned, Police, FollowUp, BackZone, Atk, WoundAndDie
    }
    private void OnEnable ()
    {
        mosterData = JsonMgr.Instance.LoadData<MosterData> ("MosterData", JsonType.LitJson);
        MosterAnimator = GetComponent<Animator> ();
        MosterAgent = GetComponent<NavMeshAgent> ();
        isDie = false;
        mosterinfo = mosterData.MosterDataList[(int)MosterName.Bumble];

        InitHp = Hp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        NowDef = Def = mosterinfo.Def;
        Speed = mosterinfo.Speed;

        // The starting state comes from isPatrol, but ChangeCurrentState replaces it on the first
        // Update.
        if (isPatrol == false)
        {
            CurrentState = MosterAgentState.Stunned;
        }
        else
        {
            CurrentState = MosterAgentState.Police;
        }
    }
    private void Start ()
    {
        // Start runs only on the first enable, so a pooled monster reused later keeps its first
        // spawn pose.
        MosterInitPosition = transform.position;
        MosterInitRotation = transform.rotation;
        obj = GameObject.Find ("Prefabs/Player001");
    }
    private void Update ()
    {
        // The state is chosen before DistanceToPlayer is refreshed, so the range check uses the
        // previous frame's value, and 0 on the first frame.
        ChangeCurrentState ();
        DistanceToPlayer = Vector3.Distance (transform.position, obj.transform.position);
        switch (CurrentState)
        {
            case MosterAgentState.Stunned:
                Idle ();
                break;
            case MosterAgentState.Police:
                // A point counts as reached within 0.5 units.
                PatrolIndex = MosterPolice (PolicePosition, 0.5f, PatrolIndex);
                break;
            case MosterAgentState.FollowUp:
                Move (obj.transform.position);
                break;
            case MosterAgentState.Atk:
                MosterAtk ();
                break;
            case MosterAgentState.BackZone:
                Back ();
                break;
            case MosterAgentState.WoundAndDie:
                break;
        }
    }
    public void MosterAtk ()
    {
        MosterAnimator.SetTrigger ("Atk");
    }
    public void Move (Vector3 Position)
    {
        // Agent speed is twice the table speed, while the fly blend stays a fixed 0.2.
        MosterAgent.speed = Speed * 2;
        MosterAgent.SetDestination (Position);
        MosterAnimator.SetFloat ("FlyForward", 0.2f);
    }
    public void Die ()
    {
        isDie = true;
        MosterAnimator.SetTrigger ("Die");
        Speed = 0;
        // Two seconds later the monster goes to the pool and back to its spawn pose.
        StartCoroutine (EnterPool (MosterInitPosition, MosterInitRotation));
    }
    public void Idle ()
    {
        MosterAnimator.SetFloat ("FlyForward", 0);
    }
    public void Wound (int damage)
    {
        // ChangeCurrentState assigns a state on every path, so this WoundAndDie is replaced on the
        // next Update.
        CurrentState = MosterAgentState.WoundAndDie;
        if (Hp > 0)
        {
            // Damage 12 against NowDef 4 removes 8 Hp. The hit that takes Hp to 0 still plays
            // Hurt, and Die runs on the next hit.
            Hp = (damage - NowDef) > 0 ? Hp - (damage - NowDef) : Hp;
            MosterAnimator.SetTrigger ("Hurt");
        }
        else
        {
            if (isDie == false)
            {
                Die ();
            }
        }
    }
    public void Back ()
    {
        Move (MosterInitPosition);
    }
    //巡逻
    public int MosterPolice (List<Vector3> vector3s, float Distance, int i)
    {
        // An empty route returns -1, which the next call resets to 0 once points exist.
        if (vector3s.Count == 0)
        {
            return -1;
        }
        // A single point sets Stunned, yet the code still walks to that point this frame.
        if (vector3s.Count == 1)
        {
            CurrentState = MosterAgentState.Stunned;
        }
        // Wraps the index so the route loops, and resets the -1 stored for an empty route.
        if (i < 0 || i >= vector3s.Count)
        {
            i = 0;
        }
        // The index moves on only on arrival: with three points it goes 0, 1, 2, then 3, which the
        // next call wraps to 0.
        if ((gameObject.transform.position - vector3s[i]).magnitude > Distance)
        {
            Move (vector3s[i]);
        }
        else
        {
            i++;
        }
        return i;
    }
    private void OnCollisionEnter (Collision collision)
    {

        GameObject other = collision.gameObject;
        Collider otherCollider = collision.collider;
        if (other.CompareTag ("Skill1"))
        {
            ProjectileMover projectileMover = otherCollider.GetComponent<ProjectileMover> ();
            Wound (projectileMover.SkillDamage);
            NowDef = (NowDef - 1) > 0 ? NowDef - 1 : NowDef;
        }
        else if (other.CompareTag ("Skill2"))
        {
            ProjectileMover projectileMover = otherCollider.GetComponent<ProjectileMover> ();
            Wound (projectileMover.SkillDamage);
        }
    }
    //攻击事件
    public void BumbleAtkEvent ()
    {
        // Hit check: a sphere of radius 0.4, 1 unit ahead and 1.3 up; each Player-layer collider
        // inside takes Atk.
        Collider[] colliders = Physics.OverlapSphere (transform.position + transform.forward + transform.up * 1.3f, 0.4f, 1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被小蜜蜂撞到啦");
            item.GetComponent<TestPlayer> ().Wound (Atk);
        }
    }
    //状态切换
    public void ChangeCurrentState ()
    {
        // Within 18 units the player is engaged when inside the view cone, i.e. at most 35 degrees
        // off the facing, a 70 degree cone in all.
        if (isDie == false && DistanceToPlayer <= 18)
        {
            Vector3 OriginToTarget = obj.transform.position - transform.position;
            DistanceToPlayer = OriginToTarget.magnitude;
            Vector3 MosterFacing = transform.rotation * Vector3.forward;
            var angle = Mathf.Acos (Vector3.Dot (OriginToTarget.normalized, MosterFacing.normalized)) * Mathf.Rad2Deg;
            if (angle <= 35)
            {
                CurrentState = MosterAgentState.FollowUp;
                // Inside 1.5 units the chase becomes an attack.
                if (DistanceToPlayer < 1.5f)
                {
                    CurrentState = MosterAgentState.Atk;
                }
                return;
            }
            else
            {
                // Outside the cone the player is noticed only within 3 units and only while
                // TestPlayer.SpeedScale is above 1.
                float speedScale = TestPlayer.SpeedScale;
                if (DistanceToPlayer < 3 && speedScale > 1)
                {
                    CurrentState = MosterAgentState.FollowUp;
                    if (DistanceToPlayer < 1.5f)
                    {
                        CurrentState = MosterAgentState.Atk;
                    }
                    return;
                }
            }
        }

        // With no player engaged, a non-patrolling monster heads home until it is within 0.1 of
        // its spawn point and then idles; a patrolling one patrols.
        if (isPatrol == false && (gameObject.transform.position - MosterInitPosition).magnitude >= 0.1f)
        {
            CurrentState = MosterAgentState.BackZone;
        }
        else if (isPatrol == false && (gameObject.transform.position - MosterInitPosition).magnitude < 0.1f)
        {
            CurrentState = MosterAgentState.Stunned;
        }
        else
        {
            CurrentState = MosterAgentState.Police;
        }
    }
    public void AddVector3 (Vector3 position)
    {
        PolicePosition.Add (position);
    }
    //对象销毁等待
    public IEnumerator EnterPool (Vector3 position, Quaternion rotation)
    {
        // Waits two seconds, pools the object, then moves it back to the given pose.
        yield return new WaitForSeconds (2);
        Pool.Instance.SetObj (gameObject.name, gameObject);
        transform.position = position;
        transform.rotation = rotation;
    }
}
