using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Egglet enemy: data row 1, with a flatter search box and a wider 0.4 home threshold than the bat.
/// </summary>
public class EggletMoster : BaseMoster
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
    /// Runs on every reuse from the pool, so stats are reset from data row 1 each time.
    /// </summary>
    private void OnEnable()
    {
        isDie = false;
        Init();
        mosterinfo = mosterData.MosterDataList[(int)MosterName.Egglet];
        InitHp = Hp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        // NowDef restarts at Def because Skill1 hits wear it down during a life.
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
    /// Home pose is taken only on first start, so pooled reuse returns to the first spawn point.
    /// </summary>
    void Start()
    {
        MosterInitPosition = this.transform.position;
        MosterInitRotation = this.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // RangeTest sets the state every frame while alive, so the state set in Wound is replaced
        // on the next frame.
        RangeTest();
        switch (CurrentState)
        {
            case MosterState.Stunned:
                Idle();
                break;
            case MosterState.Police:
                // The index returned is stored; -1 means there are no patrol points.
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
        MosterAnimator.SetFloat("JumpForward", 0.2f);
        MosterCharacter.Move(transform.forward * Speed * Time.deltaTime);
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
        MosterAnimator.SetFloat("JumpForward", 0);
    }

    /// <summary>
    /// Same patrol walk as the other enemies: turn within half a degree of point i, then move;
    /// closer than Distance advances to the next point.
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
        // Wraps back to the first point after the last, or from the -1 stored for an empty list.
        if (i < 0 || i >= vector3s.Count)
        {
            i = 0;
        }
        var tempdistance = gameObject.transform.position - vector3s[i];

        if (tempdistance.magnitude > Distance)
        {
            Vector3 MosterForward = vector3s[i] - gameObject.transform.position;
            Vector3 MosterFacing = transform.rotation * Vector3.forward;

            if (Mathf.Acos(Vector3.Dot(MosterForward.normalized, MosterFacing.normalized)) * Mathf.Rad2Deg > 0.5f)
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
        print(i);
        return i;
    }

    /// <summary>
    /// Hp is checked before this hit is subtracted, so death happens on the hit after Hp reaches
    /// zero or below.
    /// </summary>
    public override void Wound(int damage)
    {
        CurrentState = MosterState.WoundAndDie;

        base.Wound(damage);
        if (Hp > 0)
        {
            // Damage above NowDef is taken, else none: 8 against NowDef 5 takes 3.
            Hp = (damage - NowDef > 0) ? (Hp - (damage - NowDef)) : Hp;
            MosterAnimator.SetTrigger("Hurt");
        }
        else
        {
            // Guards against starting the death and pool coroutine more than once.
            if (!isDie)
            {
                Die();
            }
        }
    }


    public override void Back(Vector3 InitPosition, Quaternion InitRotation)
    {
        base.Back(InitPosition, InitRotation);

        // Radians here: about 2.9 degrees of facing error is allowed before moving home.
        if (Mathf.Acos(Vector3.Dot(((InitPosition - gameObject.transform.position).normalized), transform.forward.normalized)) < 0.05f)
        {
            // 0.4 must match the BackZone threshold in RangeTest, or the egglet would switch
            // between returning and standing.
            if ((gameObject.transform.position - InitPosition).magnitude < 0.4f)
            {
                return;
            }
            Move();
        }
        Quaternion MosterTargetRotation = Quaternion.LookRotation(InitPosition - gameObject.transform.position);
        transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed);
    }

    private void OnCollisionEnter(Collision collision)
    {
        var collisionGb = collision.gameObject;
        var collisionCollider = collision.collider;

        if (collisionGb.tag.CompareTo("Skill1") == 0)
        {
            var projectileMover = collisionCollider.GetComponent<ProjectileMover>();
            Wound(projectileMover.SkillDamage);
            // Skill1 wears defence down by one per hit, never below 1.
            NowDef = (NowDef - 1 > 0) ? (NowDef - 1) : NowDef;
        }
        else if (collisionGb.tag.CompareTo("Skill2") == 0)
        {
            var projectileMover = collisionCollider.GetComponent<ProjectileMover>();
            Wound(projectileMover.SkillDamage);
        }
    }

    /// <summary>
    /// Chooses chase, attack, return or patrol for this frame; skipped after death.
    /// </summary>
    public void RangeTest()
    {
        if (!isDie)
        {
            // Half extents: the box is 8 by 2 by 8 units, lower than the bat's.
            var scanCollider = Physics.OverlapBox(this.transform.position, new Vector3(4f, 1f, 4f),
                Quaternion.identity, 1 << LayerMask.NameToLayer("Player"));
            if (scanCollider.Length > 0)
            {
                Vector3 tempCharacterDis = scanCollider[0].transform.position - this.transform.position;
                float tempDis = tempCharacterDis.magnitude;
                Vector3 MosterFacing = transform.rotation * Vector3.forward;
                // Sees the player within 40 degrees of forward.
                if (Mathf.Acos(Vector3.Dot(tempCharacterDis.normalized, MosterFacing.normalized)) * Mathf.Rad2Deg <= 40)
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
                    // A fast player within 2.5 units is noticed from any side; the turn runs at
                    // double speed.
                    if (tempDis < 2.5f && tempplayerSpeed > 1)
                    {
                        Quaternion MosterTargetRotation = Quaternion.LookRotation(tempCharacterDis);
                        transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed, 2);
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
                if ((gameObject.transform.position - MosterInitPosition).magnitude >= 0.4f)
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
    /// Animation event for the head hit: sphere 0.8 ahead, 0.6 up, radius 0.4.
    /// </summary>
    public void HeadAtkEvent()
    {
        Transform atkposition = this.transform;
        Collider[] scanColliders = Physics.OverlapSphere(atkposition.position + atkposition.forward * 0.8f + atkposition.up * 0.6f, 
            0.4f, 1 << LayerMask.NameToLayer("Player"));
        if (scanColliders.Length > 0)
        {
            foreach (var i in scanColliders)
            {
                print(i.gameObject.name + "被撞到啦");
                i.GetComponent<TestPlayer>().Wound(Atk);
            }
        }
    }

    /// <summary>
    /// Turn rate uses MosterTurnRotationSpeed times SpeedScale; the third argument is not read.
    /// </summary>
    public Quaternion turnAngleAnimator(Quaternion FromRotation, Quaternion TargetRotation, float TurnRotationSpeed, int SpeedScale = 1)
    {
        MosterAnimator.SetFloat("JumpForward", 0.2f);
        FromRotation = Quaternion.Slerp(FromRotation, TargetRotation, Time.deltaTime * MosterTurnRotationSpeed * SpeedScale);
        return FromRotation;
    }

    public void AddVector3(Vector3 position)
    {
        PolicePosition.Add(position);
    }
}
