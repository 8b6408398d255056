using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bat enemy: data row 0 of mosterData; senses the player each frame in RangeTest, then acts on the
/// state it picked.
/// </summary>
public class BatMoster : BaseMoster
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
    /// Runs again each time the object comes back from the pool, so every stat is reset here from
    /// the data row rather than kept from the last life.
    /// </summary>
    private void OnEnable()
    {
        isDie = false;
        Init();
        mosterinfo = mosterData.MosterDataList[(int)MosterName.Bat];
        // InitHp keeps the full value, since Hp falls as damage lands.
        InitHp = Hp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        // NowDef starts equal to Def and is lowered by Skill1 hits, so it must be reset here on
        // each enable.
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
    /// Home pose is taken once in Start, not in OnEnable, so a pooled bat keeps its first spawn
    /// point as home.
    /// </summary>
    void Start()
    {
        MosterInitPosition = this.transform.position;
        MosterInitRotation = this.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // RangeTest runs first and overwrites CurrentState every frame while alive, so WoundAndDie
        // lasts only until the next frame.
        RangeTest();
        switch (CurrentState)
        {
            case MosterState.Stunned:
                Idle();
                break;
            case MosterState.Police:
                // The returned index is stored back, so the patrol point advances only when
                // MosterPolice says so; -1 comes back when the list is empty.
                PatrolIndex = MosterPolice(PolicePosition, distance, PatrolIndex);
                break;
            case MosterState.FollowUp:
                Move();
                break;
            case MosterState.BackZone:
                Back(MosterInitPosition,MosterInitRotation);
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
        MosterAnimator.SetFloat("FlyForward",0.2f);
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
        MosterAnimator.SetFloat("FlyForward", 0);
    }

    /// <summary>
    /// Turns toward point i until within 0.5 degrees, then moves; reaching within Distance steps to
    /// the next point. With one point the bat drops to Stunned.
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
        // Wraps the index, so points 0,1,2 give 0,1,2,0,...; the -1 stored for an empty list
        // starts again at 0.
        if (i < 0 || i >= vector3s.Count)
        {
            i = 0;
        }
        var tempdistance = gameObject.transform.position - vector3s[i];

        if (tempdistance.magnitude > Distance)
        {
            Vector3 MosterForward = vector3s[i] - gameObject.transform.position;
            Vector3 MosterFacing = transform.rotation * Vector3.forward;

            // Acos yields radians; times Rad2Deg gives degrees, so 0.5 means half a degree of
            // tolerance before walking.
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
    /// Hp is tested before this hit is applied, so a hit that takes Hp to zero or below only plays
    /// Hurt; death comes on the next hit.
    /// </summary>
    public override void Wound(int damage)
    {
        CurrentState = MosterState.WoundAndDie;

        base.Wound(damage);
        if (Hp > 0)
        {
            // Damage is reduced by NowDef and never heals: damage 10 with NowDef 3 takes 7; damage
            // 3 with NowDef 3 takes nothing.
            Hp = (damage - NowDef > 0) ? (Hp - (damage - NowDef)) : Hp;
            MosterAnimator.SetTrigger("Hurt");
        }
        else
        {
            // isDie stops Die and its pool coroutine from running twice when further hits arrive.
            if (!isDie)
            {
                Die();
            }
        }
    }


    public override void Back(Vector3 InitPosition,Quaternion InitRotation)
    {
        base.Back(InitPosition, InitRotation);
        
        // This angle stays in radians, so 0.05 is about 2.9 degrees before the bat walks home; it
        // keeps turning every frame either way.
        if (Mathf.Acos(Vector3.Dot(((InitPosition - gameObject.transform.position).normalized), transform.forward.normalized)) < 0.05f)
        {
            // Within 0.1 of home it stops, matching the 0.1 threshold in RangeTest that switches
            // back to Stunned.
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
            // Each Skill1 hit lowers defence by one after the damage is applied, down to a floor
            // of 1: NowDef 3 becomes 2, then 1, then stays 1.
            NowDef = (NowDef - 1 > 0) ? (NowDef - 1) : NowDef;
        }
        else if (collisionGb.tag.CompareTo("Skill2")==0)
        {
            var projectileMover = collisionCollider.GetComponent<ProjectileMover>();
            Wound(projectileMover.SkillDamage);
        }
    }

    /// <summary>
    /// Picks the state for this frame: chase or attack when the player is seen or heard, otherwise
    /// return home or patrol. Does nothing once dead.
    /// </summary>
    public void RangeTest()
    {
        if (!isDie)
        {
            // OverlapBox takes half extents, so the search box is 8 by 3.4 by 8 units around the
            // bat, only on the Player layer.
            var scanCollider = Physics.OverlapBox(this.transform.position, new Vector3(4f, 1.7f, 4f),
                Quaternion.identity, 1 << LayerMask.NameToLayer("Player"));
            if (scanCollider.Length > 0)
            {
                // Only the first collider found is considered.
                Vector3 tempCharacterDis = scanCollider[0].transform.position - this.transform.position;
                float tempDis = tempCharacterDis.magnitude;
                Vector3 MosterFacing = transform.rotation * Vector3.forward;
                // Sight cone: the player is seen within 40 degrees either side of forward, any
                // distance inside the box.
                if (Mathf.Acos(Vector3.Dot(tempCharacterDis.normalized, MosterFacing.normalized)) * Mathf.Rad2Deg <= 40)
                {
                    Quaternion MosterTargetRotation = Quaternion.LookRotation(tempCharacterDis);
                    transform.rotation = turnAngleAnimator(transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed);
                    CurrentState = MosterState.FollowUp;
                    // Attack range is 1.5 units; beyond that it chases.
                    if (tempDis < 1.5f)
                    {
                        CurrentState = MosterState.Atk;
                    }
                    return;
                }
                else
                {
                    var tempplayerSpeed = TestPlayer.SpeedScale;
                    // Outside the cone, a player moving faster than speed scale 1 is still noticed
                    // within 2.5 units, and the bat turns three times as fast.
                    if (tempDis < 2.5f && tempplayerSpeed > 1)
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
    /// Called from the attack animation; the bite sphere sits one unit ahead and 1.4 up, radius
    /// 0.5.
    /// </summary>
    public void BatAtkEvent()
    {
        Transform atkposition = this.transform;
        Collider[] scanColliders = Physics.OverlapSphere(atkposition.position+atkposition.forward + atkposition.up * 1.4f, 
            0.5f, 1 << LayerMask.NameToLayer("Player"));
        if (scanColliders.Length >= 0)
        {
            foreach (var i in scanColliders)
            {
                print(i.gameObject.name+ "被咬到啦");
                i.GetComponent<TestPlayer>().Wound(Atk);
            }
        }
    }

    /// <summary>
    /// The speed parameter is ignored; the turn rate comes from MosterTurnRotationSpeed. Slerp by
    /// deltaTime*2*SpeedScale eases toward the target, e.g. 0.033 per frame at 60 fps.
    /// </summary>
    public Quaternion turnAngleAnimator(Quaternion FromRotation, Quaternion TargetRotation, float TurnRotationSpeed, int SpeedScale = 1)
    {
        // Sets the fly blend so turning on the spot still plays the moving animation.
        MosterAnimator.SetFloat("FlyForward", 0.2f);
        FromRotation = Quaternion.Slerp(FromRotation, TargetRotation, Time.deltaTime * MosterTurnRotationSpeed*SpeedScale);
        return FromRotation;
    }

    public void AddVector3(Vector3 position)
    {
        PolicePosition.Add(position);
    }
}
