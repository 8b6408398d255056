/*
 * Drives a spider enemy on top of BaseMoster. OnEnable, run again whenever a pooled spider is
 * reactivated, reloads stats from the Spider data entry and picks a standing or patrol state,
 * while Start records the first spawn position and rotation as home. Each Update first calls
 * RangeTest to choose the state from where the player is, then runs that state's behaviour:
 * standing, looping a route, chasing, returning home or attacking. Skill projectiles reach Wound
 * through OnCollisionEnter, and SpiderAtkEvent deals the bite.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 小蜘蛛
/// </summary>
public class SpiderMoster : BaseMoster
{
    /// <summary>
    /// 巡逻点
    /// </summary>
    public List<Vector3> PolicePosition = new List<Vector3>();
    /// <summary>
    /// 当前移动点与目标相距距离
    /// </summary>
    public float distance = 0.6f;
    /// <summary>
    /// 当前防御
    /// </summary>
    public int NowDef;
    /// <summary>
    /// 转向速度控制
    /// </summary>
    private float MosterTurnRotationSpeed = 2.5f;
    public bool isDie;
    /// <summary>
    /// 是否巡逻
    /// </summary>
    public bool isPatrol;
    public int PatrolIndex = 0;
    /// <summary>
    /// 怪物状态
    /// </summary>
    private MosterState CurrentState;
    /// <summary>
    /// 怪物初始位置
    /// </summary>
    public Vector3 MosterInitPosition;
    /// <summary>
    /// 怪物初始位置朝向
    /// </summary>
    public Quaternion MosterInitRotation;
    private MosterInfo mosterinfo;

    public int InitHp;
    private void OnEnable()
    {
        // Cleared so a spider reused from Pool can be hurt and die again.
        isDie = false;
        //调用父类的初始化方法
        Init();
        mosterinfo = mosterData.MosterDataList[(int)MosterName.Spider];
        //根据数据表初始化怪物属性
        InitHp = Hp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        NowDef = Def = mosterinfo.Def;
        Speed = mosterinfo.Speed;
        if (!this.isPatrol)
            CurrentState = MosterState.Stunned;
        else
            CurrentState = MosterState.Police;
    }
    void Start()
    {
        // Start runs once per component, so a re-enabled spider keeps the home recorded at its
        // first frame.
        MosterInitPosition = this.transform.position;
        MosterInitRotation = this.transform.rotation;
    }
    /// <summary>
    /// 根据状态更新怪物行为
    /// </summary>
    void Update()
    {
        // RangeTest rewrites CurrentState every frame the spider is alive, so WoundAndDie set by
        // Wound lasts only until the next Update; after death RangeTest does nothing and the state
        // stays WoundAndDie.
        RangeTest();
        switch (CurrentState)
        {
            //怪物可以交互的状态
            //待机状态
            case MosterState.Stunned: Idle();
                break;
            // 巡逻状态
            case MosterState.Police:
                PatrolIndex=MosterPolice(PolicePosition, distance, PatrolIndex);
                break;
            //跟随状态
            case MosterState.FollowUp: Move();
                break;
            //恢复状态
            case MosterState.BackZone: Back(MosterInitPosition, MosterInitRotation);
                break;
            //攻击状态
            case MosterState.Atk: MosterAtk();
                break;
            //受伤中
            case MosterState.WoundAndDie:
                break;
        }
    }

    /// <summary>
    /// 怪物施放技能
    /// </summary>
    public override void MosterAtk()
    {
        base.MosterAtk();
        MosterAnimator.SetTrigger("Atk");
    }
    /// <summary>
    ///  怪物移动
    /// </summary>
    public override void Move()
    {
        base.Move();
        MosterAnimator.SetFloat("MoveForward", 0.2f);
        //怪物行走
        MosterCharacter.Move(transform.forward * Speed * Time.deltaTime);
    }
    /// <summary>
    /// 怪物死亡
    /// </summary>
    public override void Die()
    {
        isDie = true;
        base.Die();
        //添加退场动画
        MosterAnimator.SetTrigger("Die");
        Speed = 0;
        //设置怪物回收
        StartCoroutine(EnterPool(MosterInitPosition, MosterInitRotation));
    }
    /// <summary>
    /// 怪物静止
    /// </summary>
    public override void Idle()
    {
        base.Idle();
        MosterAnimator.SetFloat("MoveForward", 0);
    }
    /// <summary>
    /// 怪物巡逻
    /// </summary>
    /// <param name="vector3s"></param>
    public int MosterPolice(List<Vector3> vector3s, float Distance, int i)
    {
        if (vector3s.Count == 0)
        {
            // An empty route returns -1, which is stored in PatrolIndex.
            return -1;
        }
        if (vector3s.Count == 1)
        {
            // Only the state changes; this frame's step still runs, and RangeTest sets Police
            // again next Update while isPatrol is true.
            CurrentState = MosterState.Stunned;
        }
        // Wraps the index so the route loops. For example, with 2 points the index runs 0, 1, 0.
        // The -1 stored while the list was empty starts again at 0.
        if (i < 0 || i >= vector3s.Count)
        {
            i = 0;
        }
        if ((this.gameObject.transform.position - vector3s[i]).magnitude > Distance)
        {
            Vector3 IntoPoint_Vector = vector3s[i] - this.gameObject.transform.position;
            Vector3 NowVector = (this.transform.rotation) * Vector3.forward;
            // Angle in degrees between facing and the direction to the point: straight ahead gives
            // 0, directly to the side 90.
            float angle = Mathf.Acos(Vector3.Dot(IntoPoint_Vector.normalized, NowVector.normalized)) * 180 / Mathf.PI;
            // Turns while more than 0.5 degrees off and walks only once lined up, so each frame
            // either turns or walks.
            if (angle > 0.5f)
            {
                Quaternion targetangle = Quaternion.LookRotation(vector3s[i] - this.gameObject.transform.position);
                transform.rotation = turnAngleAnimator(transform.rotation, targetangle, MosterTurnRotationSpeed);
            }
            else
            {
                Move();
            }
        }
        else
        {
            i++;
        }
        return i;

    }
    /// <summary>
    /// 怪物受到攻击
    /// </summary>
    /// <param name="damage"></param>
    public override void Wound(int damage)
    {
        CurrentState = MosterState.WoundAndDie;
        base.Wound(damage);
        if (Hp > 0)
        {
            // Health drops by damage minus NowDef only when positive: Hp 10, damage 5, NowDef 2
            // gives 7, while damage 2 leaves 10. The check uses Hp before this hit, so the hit
            // reaching 0 plays Hurt and the next calls Die.
            Hp = damage - NowDef > 0 ? (Hp - (damage - NowDef)) : Hp;
            //添加受伤动画
            MosterAnimator.SetTrigger("Hurt");
        }
        else
        {
            //怪物死亡
            if (!isDie)
                Die();
        }
    }
    /// <summary>
    /// 怪物归位
    /// </summary>
    public override void Back(Vector3 InitPosition, Quaternion InitRotation)
    {
        base.Back(InitPosition, InitRotation);
        // Acos is compared in radians here: 0.05 is about 2.9 degrees. Facing home that closely,
        // it walks unless within 0.5 units, where it returns without turning.
        if (Mathf.Acos(Vector3.Dot((InitPosition - this.gameObject.transform.position).normalized, transform.forward.normalized)) < 0.05f)
        {
            if ((this.gameObject.transform.position - InitPosition).magnitude < 0.5f)
            {
                return;

            }
            Move();
        }
        Quaternion targetRotation = Quaternion.LookRotation(InitPosition - this.gameObject.transform.position);
        //缓慢调整朝向
        transform.rotation = turnAngleAnimator(transform.rotation, targetRotation, MosterTurnRotationSpeed);
    }
    /// <summary>
    /// 测试碰撞事件
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        var collisionGameObject = collision.gameObject;

        Collider collider = collision.collider;
        if (collisionGameObject.CompareTag("Skill1"))
        {
            // Damage is read from the ProjectileMover on the colliding collider.
            ProjectileMover mover = collider.GetComponent<ProjectileMover>();
            Wound(mover.SkillDamage);
            // After each Skill1 hit NowDef drops by one but not below 1: 3, 2, 1, 1.
            NowDef = NowDef - 1 > 0 ? (NowDef - 1) : NowDef;
        }
        else if (collisionGameObject.CompareTag("Skill2"))
        {
            ProjectileMover mover = collider.GetComponent<ProjectileMover>();
            Wound(mover.SkillDamage);
        }
    }
    //检测范围内的玩家并切换怪物状态
    public void RangeTest()
    {
        if (!isDie)
        {
            //通过overlapbox创捷叠合盒子判断怪物发现范围
            Collider[] colliders = Physics.OverlapBox(transform.position, new Vector3(6, 1.7f, 6), Quaternion.identity,1<<LayerMask.NameToLayer("Player"));
            // Half extents (6, 1.7, 6) give a 12 × 3.4 × 12 box; only the first Player-layer
            // collider found is chased.
            if (colliders.Length != 0)
            {

                //若怪物发现盒子内存在玩家，则怪物追踪玩家所在位置
                Vector3 IntoPoint_Vector = colliders[0].transform.position - transform.position;
                float distance=IntoPoint_Vector.magnitude;
                Vector3 NowVector = (transform.rotation) * Vector3.forward;
                float angle = Mathf.Acos(Vector3.Dot(IntoPoint_Vector.normalized, NowVector.normalized)) * 180 / Mathf.PI;
                //如角度处于传进方法的安全区角度，则怪物只转向朝向玩家
                if (angle <= 45)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(IntoPoint_Vector);
                    //缓慢调整朝向
                    transform.rotation = turnAngleAnimator(transform.rotation, targetRotation, MosterTurnRotationSpeed);
                    // Inside a 45 degree cone it always turns and follows, and attacks once closer
                    // than 1 unit.
                    CurrentState = MosterState.FollowUp;
                    //判断怪物与玩家距离来让怪物攻击玩家
                    if (distance < 1)//当怪物和玩家距离足够近可以触发攻击
                        CurrentState = MosterState.Atk;
                    return;
                }
                else//如角度在传进方法的非安全区角度，则怪物根据玩家速度决定是否转向追逐玩家
                {
                    // Outside the cone it reacts only when the player is closer than 3.5 and
                    // TestPlayer.SpeedScale exceeds 1, and then turns three times faster.
                    float currentSpeed = TestPlayer.SpeedScale;
                    if (distance < 3.5f && currentSpeed > 1)
                    {
                        Quaternion targetRotation = Quaternion.LookRotation(IntoPoint_Vector);
                        //快速调整朝向
                        transform.rotation = turnAngleAnimator(transform.rotation, targetRotation, MosterTurnRotationSpeed,3);
                        CurrentState = MosterState.FollowUp;
                        //判断怪物与玩家距离来让怪物攻击玩家
                        if (distance < 1)//当怪物和玩家距离足够近可以触发攻击
                            CurrentState = MosterState.Atk;
                        return;
                    }
                }
            }
            //回归地图
            if (!isPatrol)
            {
                // No player in reach: a standing spider heads home until within 0.5 units, and a
                // patrolling one goes back to its route.
                if ((this.gameObject.transform.position - MosterInitPosition).magnitude >= 0.5f)
                {
                    CurrentState = MosterState.BackZone;
                }
                else
                    CurrentState = MosterState.Stunned;

            }
            else
                CurrentState = MosterState.Police;
        }
    }

    /// <summary>
    /// 小怪攻击事件
    /// </summary>
    public void SpiderAtkEvent()
    {
        //怪物攻击检测
        //创建球形范围，检测该范围内有无玩家
        Collider[] colliders = Physics.OverlapSphere(transform.position + transform.forward * 0.6f + transform.up * 0.7f, 0.4f,1<<LayerMask.NameToLayer("Player"));
        // The bite sphere has radius 0.4 and sits 0.6 ahead and 0.7 up; every Player-layer
        // collider in it takes this spider's Atk through TestPlayer.Wound.
        foreach (var i in colliders)
        {
            //若有玩家则玩家受到伤害
            print(i.gameObject.name + "被小蜘蛛咬到啦");
            i.GetComponent<TestPlayer>().Wound(this.Atk);
        }
    }


    /// <summary>
    /// 控制转向角度动画
    /// </summary>
    /// <param name="FromRotation"></param>
    /// <param name="TargetRotation"></param>
    public Quaternion turnAngleAnimator(Quaternion FromRotation, Quaternion TargetRotation, float TurnRotationSpeed, int SpeedScale = 1)
    {
        MosterAnimator.SetFloat("MoveForward", 0.2f);
        // The Slerp fraction is Time.deltaTime × MosterTurnRotationSpeed × SpeedScale: at 60
        // frames per second about 0.042, roughly 4 percent of the remaining turn per frame, or
        // 12.5 percent with SpeedScale 3.
        FromRotation = Quaternion.Slerp(FromRotation, TargetRotation, Time.deltaTime * MosterTurnRotationSpeed * SpeedScale);
        return FromRotation;
    }

    /// <summary>
    /// 添加怪物巡逻路线
    /// </summary>
    /// <param name="position"></param>
    public void AddVector3(Vector3 position)
    {
        // Points are visited in the order added, and the route loops back to the first.
        PolicePosition.Add(position);
    }
}
