using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Phantom enemy: data row 3, the largest search box and a 60 degree sight cone.
/// </summary>
public class PhantomMoster : BaseMoster
{
    //初始防御
    public int NowDef;

    //是否死亡
    public bool isDie;

    public List<Vector3> PolicePosition = new List<Vector3>();

    public bool isPatrol;

    public int PatrolIndex;

    public float distance = 0.1f;

    private MosterState CurrentState;
    public Vector3 MosterInitPosition;
    public Quaternion MosterInitRotation;

    private float MosterTurnRotationSpeed = 2;

    private MosterInfo mosterinfo;


    public int InitHp;

    /// <summary>
    /// Called on every reuse from the pool, so all stats are reloaded from data row 3.
    /// </summary>
    private void OnEnable()
    {
        isDie = false;
        Init();
        mosterinfo = mosterData.MosterDataList[(int)MosterName.Phantom];
        InitHp = Hp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        // NowDef is reset because Skill1 hits lower it during a life.
        NowDef = Def = mosterinfo.Def;
        Speed = mosterinfo.Speed;
        if (!isPatrol)
        {
            CurrentState = MosterState.Stunned;
            return;
        }
        CurrentState = MosterState.Police;
    }
    /// <summary>
    /// Home is recorded once, at first start only.
    /// </summary>
    void Start()
    {
        MosterInitPosition = this.transform.position;
        MosterInitRotation = this.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // RangeTest picks the state before it is acted on, overriding the state set by Wound.
        RangeTest();
        switch (CurrentState)
        {
            case MosterState.Stunned:
                Idle();
                break;
            case MosterState.Police:
                // Stores the next patrol index; -1 comes back for an empty list.
                PatrolIndex = MosterPolice(PolicePosition, distance, PatrolIndex);
                break;
            case MosterState.FollowUp:
                Move();
                break;
            case MosterState.BackZone:
                Back(MosterInitPosition, MosterInitRotation);
                break;
            case MosterState.Atk:
                MosterAtk();
                break;
            case MosterState.WoundAndDie:
                break;
        }
    }

    public override void MosterAtk()
    {
        base.MosterAtk();
        MosterAnimator.SetTrigger("Atk");
    }
    public override void Move()
    {
        base.Move();
        MosterAnimator.SetFloat("FlyForward", 0.2f);
        // The phantom moves 1.2 times its data speed.
        MosterCharacter.Move(1.2f * transform.forward * Speed * Time.deltaTime);
    }

    public override void Die()
    {
        isDie = true;
        base.Die();
        MosterAnimator.SetTrigger("Die");
        Speed = 0;
        StartCoroutine(EnterPool(MosterInitPosition, MosterInitRotation));
    }

    public override void Idle()
    {
        base.Idle();
        MosterAnimator.SetFloat("FlyForward", 0);
    }

    /// <summary>
    /// Turns to point i within half a degree, then moves; within Distance it moves on to the next
    /// point, and one point means standing still.
    /// </summary>
    public int MosterPolice(List<Vector3> vector3s, float Distance, int i)
    {
        if (vector3s.Count == 0)
        {
            return -1;
        }
        if (vector3s.Count == 1)
        {
            CurrentState = MosterState.Stunned;
        }
        // Wraps the index back to zero after the last point, or from the -1 stored for an empty
        // list.
        if (i < 0 || i >= vector3s.Count)
        {
            i = 0;
        }
        var tempdistance = gameObject.transform.position - vector3s[i];

        if (tempdistance.magnitude > Distance)
        {
            Vector3 MosterForward = vector3s[i] - gameObject.transform.position;
            Vector3 MosterFacing = transform.rotation * Vector3.forward;
            
            if (Mathf.Acos(Vector3.Dot(MosterForward.normalized, MosterFacing.normalized)) * Mathf.Rad2Deg >0.5f)
            {
                Quaternion MosterTargetRotation = Quaternion.LookRotation(vector3s[i] - gameObject.transform.position);
                transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed);
            }
            else
            {
                Move();
            }
        }
        else
        {
            i += 1;
        }

        return i;
    }

    /// <summary>
    /// Hp is checked before subtracting, so the killing blow is the hit after Hp reaches zero or
    /// below.
    /// </summary>
    public override void Wound(int damage)
    {
        CurrentState = MosterState.WoundAndDie;

        base.Wound(damage);
        if (Hp > 0)
        {
            // Only damage above NowDef counts: 12 against NowDef 4 takes 8.
            Hp = (damage - NowDef > 0) ? (Hp - (damage - NowDef)) : Hp;
            MosterAnimator.SetTrigger("Hurt");
        }
        else
        {
            // Keeps Die and the pool coroutine from running twice.
            if (!isDie)
            {
                Die();
            }
        }
    }


    public override void Back(Vector3 InitPosition,Quaternion InitRotation)
    {
        base.Back(InitPosition, InitRotation);
        
        // Radian comparison, about 2.9 degrees of tolerance before walking home.
        if (Mathf.Acos(Vector3.Dot(((InitPosition - gameObject.transform.position).normalized), transform.forward.normalized)) < 0.05f)
        {
            if ((gameObject.transform.position - InitPosition).magnitude < 0.1f)
            {
                return;
            }
            Move();
        }
        Quaternion MosterTargetRotation = Quaternion.LookRotation(InitPosition- gameObject.transform.position);
        transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed);
    }

    private void OnCollisionEnter(Collision collision)
    {
        var collisionGb = collision.gameObject;
        var collisionCollider = collision.collider;

        if (collisionGb.tag.CompareTo("Skill1")==0)
        {
            var projectileMover = collisionCollider.GetComponent<ProjectileMover>();
            Wound(projectileMover.SkillDamage);
            // Skill1 hits cut defence by one each time, floored at 1.
            NowDef = (NowDef - 1 > 0) ? (NowDef - 1) : NowDef;
        }
        else if (collisionGb.tag.CompareTo("Skill2")==0)
        {
            var projectileMover = collisionCollider.GetComponent<ProjectileMover>();
            Wound(projectileMover.SkillDamage);
        }
    }

    /// <summary>
    /// Sets this frame's state from player sensing; idle once dead.
    /// </summary>
    public void RangeTest()
    {
        if (!isDie)
        {
            // Half extents: a 14 by 4 by 14 unit search box.
            var scanCollider = Physics.OverlapBox(this.transform.position, new Vector3(7f, 2f, 7f),
                Quaternion.identity, 1 << LayerMask.NameToLayer("Player"));
            if (scanCollider.Length > 0)
            {
                Vector3 tempCharacterDis = scanCollider[0].transform.position - this.transform.position;
                float tempDis = tempCharacterDis.magnitude;
                Vector3 MosterFacing = transform.rotation * Vector3.forward;
                // Wider sight cone, 60 degrees either side of forward.
                if (Mathf.Acos(Vector3.Dot(tempCharacterDis.normalized, MosterFacing.normalized)) * Mathf.Rad2Deg <= 60)
                {
                    Quaternion MosterTargetRotation = Quaternion.LookRotation(tempCharacterDis);
                    transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed);
                    CurrentState = MosterState.FollowUp;
                    if (tempDis < 1.5f)
                    {
                        CurrentState = MosterState.Atk;
                    }
                    return;
                }
                else
                {
                    var tempplayerSpeed = TestPlayer.SpeedScale;
                    // A fast player within 4 units is noticed from behind too, turning three times
                    // as fast.
                    if (tempDis < 4f && tempplayerSpeed > 1)
                    {
                        Quaternion MosterTargetRotation = Quaternion.LookRotation(tempCharacterDis);
                        transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed, 3);
                        CurrentState = MosterState.FollowUp;
                        if (tempDis < 1.5f)
                        {
                            CurrentState = MosterState.Atk;
                        }
                        return;
                    }
                }
            }
            if (!isPatrol)
            {
                if ((gameObject.transform.position - MosterInitPosition).magnitude >= 0.1f)
                {
                    CurrentState = MosterState.BackZone;
                }
                else
                {
                    CurrentState = MosterState.Stunned;
                }
                return;
            }
            CurrentState = MosterState.Police;
        }
    }
    /// <summary>
    /// Animation event for the claw: sphere 1.2 ahead, 1.6 up, radius 0.6.
    /// </summary>
    public void PhantomAtkEvent()
    {
        Transform atkposition = this.transform;
        Collider[] scanColliders = Physics.OverlapSphere(atkposition.position+atkposition.forward*1.2f+atkposition.up*1.6f, 
            0.6f, 1 << LayerMask.NameToLayer("Player"));
        if (scanColliders.Length >= 0)
        {
            foreach (var i in scanColliders)
            {
                print(i.gameObject.name+ "被幽灵挠到啦");
                i.GetComponent<TestPlayer>().Wound(Atk);
            }
        }
    }

    /// <summary>
    /// Uses MosterTurnRotationSpeed, not the third argument, scaled by SpeedScale.
    /// </summary>
    public Quaternion turnAngleAnimator(Quaternion FromRotation, Quaternion TargetRotation, float TurnRotationSpeed, int SpeedScale = 1)
    {
        MosterAnimator.SetFloat("FlyForward", 0.2f);
        FromRotation = Quaternion.Slerp(FromRotation, TargetRotation, Time.deltaTime * MosterTurnRotationSpeed*SpeedScale);
        return FromRotation;
    }

    public void AddVector3(Vector3 position)
    {
        PolicePosition.Add(position);
    }
}
