/*
 * Drives a player character through a CharacterController and an Animator. Each Update counts down
 * the final-skill buff and cooldown and regenerates stamina (Phy). It then builds velocity from
 * movement and jump input, applies it in one Move call, and fires the attack and skill triggers.
 * Every key is read by index from XMLGameDataMgr.Instance.keyCodeslist, which Start loads. The
 * detection and effect methods run hit checks, deal damage, route each monster collider to its
 * component by tag, and spawn effects. Wound and PlayerDie handle damage and death, and pooled
 * objects go back through the EnterPool coroutine.
 */
using UnityEngine;
using System.Collections;

public class TestPlayer : MonoBehaviour
{
    public float HSpeed = 0.3f;//左右移动,

    public float VSpeed = 0.3f;

    public float Run_V_Speed = 1;

    /// <summary>
    /// Static, so the walk or run state is shared by every TestPlayer; 1 means walking and 3 means
    /// running.
    /// </summary>
    public static int SpeedScale = 1;

    /// <summary>
    /// Move_Update sets x and z and High_Update sets y; Update then applies the whole vector once.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    public float jumpHeight = 2.2f;
    public float margin = 0.3f;

    private CharacterController TestPlayerController;

    private Animator PlayerAnimator;

    /// <summary>
    /// Upward speed given at the last jump; High_Update compares velocity.y against it to tell a
    /// fresh takeoff from standing on the ground.
    /// </summary>
    private float JumpSpeed;

    private const float GRAVITY = 9.8f;

    /// <summary>
    /// Seconds left on the final-skill buff; it is set to 8 when the buff starts and again when it
    /// ends.
    /// </summary>
    private float BuffTime = 8;

    //大招特效预设体
    private GameObject FinalSkillBuffEffectPrefab;

    private bool isBuffTime;

    //角色血量
    public int Hp;

    public int InitHp;

    public int Atk;

    public int Def;

    public int Phy;

    public int InitPhy;

    /// <summary>
    /// Stamina restored per regeneration tick, with one tick every CreateTime seconds.
    /// </summary>
    public int PhyCreate = 10;

    public float CreateTime = 5;

    public string PlayerName;

    /// <summary>
    /// Seconds until the final skill can be cast again; it is set to 10 on cast and counted down in
    /// Update.
    /// </summary>
    public float FinalSkillCD;

    private bool isDie;

    #region  方法

    private void Start()
    {
        TestPlayerController = this.GetComponent<CharacterController>();
        PlayerAnimator = this.GetComponent<Animator>();
        isDie = false;
        // Update indexes XMLGameDataMgr.Instance.keyCodeslist every frame, so the keys are loaded
        // here, before the first Update.
        XMLGameDataMgr.Instance.LoadKeyCode();
    }

    // Update is called once per frame
    void Update()
    {
        // A dead player no longer moves, attacks or casts.
        if (isDie)
        {
            return;
        }

        // When the buff runs out, its effect goes back to the pool after 0.3 s. The +3 Atk and +2
        // Def granted in FianlSkillEffect are taken back by the same amounts.
        if (isBuffTime && BuffTime <= 0)
        {
            //实现实现大招Buff效果的消失
            StartCoroutine(EnterPool("Effects/FinalSkillBuffGreen", FinalSkillBuffEffectPrefab, 0.3f));
            Atk -= 3;
            Def -= 2;
            BuffTime = 8;
            isBuffTime = false;
        }
        else if (isBuffTime)
        {
            BuffTime -= Time.deltaTime;

            //实现大招Buff效果的跟随效果
            if (FinalSkillBuffEffectPrefab)
            {
                // The buff effect is moved onto the player every frame while the buff lasts.
                FinalSkillBuffEffectPrefab.transform.position = transform.position;
            }
        }

        if (FinalSkillCD > 0)
        {
            FinalSkillCD -= Time.deltaTime;
        }


        //体力值每秒机制回复
        if (Phy < InitPhy)
        {
            // While Phy is below InitPhy, every 5 s adds PhyCreate. A tick can overshoot: with
            // InitPhy 100, Phy 95 becomes 105. On the next frame the else branch clamps it to 100
            // and resets the timer.
            if (CreateTime <= 0)
            {
                Phy += PhyCreate;
                CreateTime = 5;
            }
            CreateTime -= Time.deltaTime;
        }
        else
        {
            Phy = InitPhy;
            CreateTime = 5;
        }

        // Both updates must finish setting velocity before the single Move call, and the vertical
        // part already includes gravity at that point.
        Move_Update();
        High_Update();
        TestPlayerController.Move(velocity * Time.deltaTime);
        Atk_Update();
        Skill_Update();

    }

    /// <summary>
    /// 移动
    /// </summary>
    public void Move_Update()
    {
        float h = 0, v = 0;
        // When opposite keys are held together, the later check wins: slots 0 and 1 give v = -1,
        // and slots 2 and 3 give h = 1.
        if (Input.GetKey(XMLGameDataMgr.Instance.keyCodeslist[0]))
        {
            v = 1;
        }

        if (Input.GetKey(XMLGameDataMgr.Instance.keyCodeslist[1]))
        {
            v = -1;
        }

        if (Input.GetKey(XMLGameDataMgr.Instance.keyCodeslist[2]))
        {
            h = -1;
        }

        if (Input.GetKey(XMLGameDataMgr.Instance.keyCodeslist[3]))
        {
            h = 1;
        }


        // Input is mapped onto the character's own right and forward axes, so movement follows its
        // facing.
        Vector3 move = transform.right * h + transform.forward * v;

        // Slot 6 switches between walking and running once per press, not while it is held.
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[6]))
        {
            if (SpeedScale != 3)
            {
                SpeedScale = 3;
                PlayerAnimator.SetBool("Run", true);
            }
            else
            {
                SpeedScale = 1;
                PlayerAnimator.SetBool("Run", false);
            }
        }

        // Horizontal speed is scaled by 3 + 2 × SpeedScale. Walking gives 5 × 0.3 = 1.5 units per
        // second, and running gives 9 × 0.3 = 2.7.
        velocity.x = move.x * HSpeed * (3 + SpeedScale * 2);
        velocity.z = move.z * VSpeed * (3 + SpeedScale * 2);

        print(h + "H和V" + v);

        // The animator floats carry the run factor too, so a held forward key reads 1 when walking
        // and 3 when running.
        PlayerAnimator.SetFloat("HSpeed", h * SpeedScale);
        PlayerAnimator.SetFloat("VSpeed", v * SpeedScale);
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public void High_Update()
    {
        if (IsGrounded())
        {
            if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[8]))
            {
                PlayerAnimator.SetTrigger("Roll");
            }

            //模拟玩家跳跃
            if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[4]))
            {
                // Takeoff speed comes from v = √(2gh): with jumpHeight 2.2 it is √43.12 ≈ 6.57.
                velocity.y = Mathf.Sqrt(9.8f * 2 * jumpHeight);
                JumpSpeed = velocity.y;
                PlayerAnimator.SetTrigger("Jump");
            }

            // Right after takeoff velocity.y equals JumpSpeed, so it is left alone. Once gravity
            // has lowered it and the player is grounded again, it becomes -1, a small downward
            // speed that holds the controller against the ground.
            if (velocity.y < JumpSpeed)
            {
                velocity.y = -1;
            }

        }
        else
        {
            //模拟玩家下坠
            velocity.y -= GRAVITY * Time.deltaTime;
        }
        // The animator gets the signed vertical speed: positive while rising, negative while
        // falling.
        PlayerAnimator.SetFloat("JumpSpeed", velocity.y);
    }

    //判断是否玩家是否站在地上
    private bool IsGrounded()
    {
        // The ray runs straight down from the transform position, 0.1 farther than half the height
        // of the controller bounds, using the default layer mask.
        float distancetoGround = TestPlayerController.bounds.extents.y + 0.1f;
        return Physics.Raycast(new Ray(transform.position, Vector3.down), distancetoGround);
    }

    /// <summary>
    /// 攻击
    /// </summary>
    public void Atk_Update()
    {
        //左键普通攻击
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[(int)XMLGameDataMgr.Key.AtkODialog]))
        {
            PlayerAnimator.SetTrigger("Atk");
        }

        //右键体力攻击
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[7]) && Phy - 15 >= 0)
        {
            // The stamina attack needs at least 15 Phy; with exactly 15 it fires and leaves Phy at
            // 0.
            PlayerAnimator.SetTrigger("PhyAtk");
            Phy -= 15;
        }

    }

    /// <summary>
    /// 技能
    /// </summary>
    public void Skill_Update()
    {
        // Each skill needs and spends its own stamina cost: 30, 40 and 50. The checks run in
        // order, so several skills can fire in one frame if their keys are pressed together and
        // enough Phy remains, e.g. 80 Phy pays for skill 1 and skill 2, leaving 10.
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[9]) && Phy - 30 >= 0)
        {
            PlayerAnimator.SetTrigger("Skill1");
            Phy -= 30;
        }

        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[10]) && Phy - 40 >= 0)
        {
            PlayerAnimator.SetTrigger("Skill2");
            Phy -= 40;
        }

        // The final skill also needs its 10 s cooldown to have run out.
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[11]) && Phy - 50 >= 0 && FinalSkillCD <= 0)
        {
            PlayerAnimator.SetTrigger("FinalSkill");
            Phy -= 50;
            FinalSkillCD = 10;
        }
    }


    //受伤
    public void Wound(int damage)
    {
        // Def is subtracted from the damage and a hit never heals: damage 12 against Def 5 takes
        // 7, and damage 4 takes nothing. Hp can fall to zero or below here. PlayerDie runs on a
        // later Wound call once Hp is already at or below zero, and isDie keeps it from running
        // twice.
        if (Hp > 0)
        {
            PlayerAnimator.SetTrigger("Hurt");
            Hp = damage - Def > 0 ? Hp - (damage - Def) : Hp;
            // If Phy is empty when the hit lands, it is clamped to 0 and the dizzy trigger fires
            // as well.
            if (Phy <= 0)
            {
                Phy = 0;
                PlayerAnimator.SetTrigger("IsDizzy");
            }
            print(Hp);

            // The shared sound index is set before loadMusicSoundData is called; a hit uses 0 and
            // PlayerDie uses 1.
            XMLGameDataMgr.MusicSoundIndex = 0;

            XMLGameDataMgr.Instance.loadMusicSoundData();
        }
        else
        {
            if (!isDie)
            {
                PlayerDie();
            }
        }

    }

    //死亡
    public void PlayerDie()
    {
        isDie = true;
        PlayerAnimator.SetTrigger("Die");

        XMLGameDataMgr.MusicSoundIndex = 1;

        XMLGameDataMgr.Instance.loadMusicSoundData();

        // The player object itself is handed to the pool under its own name after 3 s.
        StartCoroutine(EnterPool(this.gameObject.name, this.gameObject, 3));

        UIManager.Instance.ShowPanel<PlayerDiePanel>(false);
    }
    #endregion

    #region  招式事件相关

    //判断打到怪物
    public void NormalAtk1Detection()
    {
        Collider[] colliders;
        // The capsule ends are offsets along the player's own axes: about 1 unit ahead and
        // slightly right, to 1.6 ahead and slightly left, with radius 0.5. Only colliders on the
        // Moster layer are returned.
        colliders = Physics.OverlapCapsule(this.transform.position + this.transform.forward * 1f + this.transform.up * 0.5f + this.transform.right * 0.6f, this.transform.position + this.transform.forward * 1.6f + this.transform.up * 1 - this.transform.right * 0.5f, 0.5f, 1 << LayerMask.NameToLayer("Moster"));
        foreach (Collider item in colliders)
        {
            print(item.transform.name + "第一击");
            // Each hit is routed by tag, first to a regular monster and then to a boss. Any other
            // collider on that layer is treated as a BumbleMoster.
            if (JudgeColliderTag(item) != null)
            {
                JudgeColliderTag(item).Wound(Atk);
            }
            else if (JudgeColliderBossTag(item) != null)
            {
                JudgeColliderBossTag(item).Wound(Atk);
            }
            else
            {
                item.GetComponent<BumbleMoster>().Wound(Atk);
            }
        }
    }
    public void NormalAtk2Detection()
    {
        Collider[] colliders;
        // The second swing runs from ahead-left to farther ahead-right, reaching 2.4 units out.
        colliders = Physics.OverlapCapsule(this.transform.position + this.transform.forward * 1.5f + this.transform.up * 1.2f - this.transform.right * 1.2f, this.transform.position + this.transform.forward * 2.4f + this.transform.up * 0.5f + this.transform.right * 1, 0.5f, 1 << LayerMask.NameToLayer("Moster"));
        foreach (Collider item in colliders)
        {
            print(item.transform.name + "第二击");
            if (JudgeColliderTag(item) != null)
            {
                JudgeColliderTag(item).Wound(Atk);
            }
            else if (JudgeColliderBossTag(item) != null)
            {
                JudgeColliderBossTag(item).Wound(Atk);
            }
            else
            {
                item.GetComponent<BumbleMoster>().Wound(Atk);
            }
        }
    }

    public void PhyAtkDetection()
    {
        Collider[] colliders;
        // A wider capsule, radius 0.6, reaching 2.7 units ahead; it deals Atk + 5 damage.
        colliders = Physics.OverlapCapsule(this.transform.position + this.transform.forward * 1.2f + this.transform.up * 0.5f + this.transform.right * 1, this.transform.position + this.transform.forward * 2.7f + this.transform.up * 0.7f, 0.6f, 1 << LayerMask.NameToLayer("Moster"));
        foreach (Collider item in colliders)
        {
            print(item.transform.name + "体力攻击");
            if (JudgeColliderTag(item) != null)
            {
                JudgeColliderTag(item).Wound(Atk + 5);
            }
            else if (JudgeColliderBossTag(item) != null)
            {
                JudgeColliderBossTag(item).Wound(Atk + 5);
            }
            else
            {
                item.GetComponent<BumbleMoster>().Wound(Atk + 5);
            }
        }
    }

    //第一段部分
    public void Skill1EffectFirst()
    {
        GameObject effectPrefab = Resources.Load<GameObject>("Effects/Skill1Effect");
        effectPrefab = Instantiate(effectPrefab);
        // Both slash parts are newly instantiated, not pooled. Each gets a world rotation about
        // the world Z axis whichever way the player faces: 0 degrees here and -60 in the second
        // part.
        effectPrefab.transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        effectPrefab.transform.position = this.transform.position + transform.forward * 2.2f + transform.up * 1;
    }

    //第二段部分
    public void Skill1EffectSecond()
    {
        GameObject effect2Prefab = Resources.Load<GameObject>("Effects/Skill1Effect");
        effect2Prefab = Instantiate(effect2Prefab);
        effect2Prefab.transform.rotation = Quaternion.AngleAxis(-60, Vector3.forward);
        effect2Prefab.transform.position = this.transform.position + transform.forward * 2.2f + transform.up * 1;
    }

    public void Skill2Effect()
    {
        GameObject effectPrefab = Resources.Load<GameObject>("Effects/Skill2Effect");
        effectPrefab = Instantiate(effectPrefab);
        effectPrefab.transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        effectPrefab.transform.position = this.transform.position + transform.forward * 2.5f + transform.up * 1.3f;
    }

    public void FianlSkillEffect()
    {
        //实现大招
        GameObject effectPrefab = Pool.Instance.GetObj("Effects/FinalSkillDamageGreen");
        // The buff effect is kept in a field so Update can move it with the player and pool it
        // when BuffTime ends.
        FinalSkillBuffEffectPrefab = Pool.Instance.GetObj("Effects/FinalSkillBuffGreen");
        isBuffTime = true;
        FinalSkillBuffEffectPrefab.transform.position = effectPrefab.transform.position = this.transform.position;
        //整个检测
        BuffTime = 8;
        // Half extents of (6, 0.4, 7) make a 12 × 0.8 × 14 box centred on the player. It is
        // aligned to the world axes, not to the player's facing.
        Collider[] colliders = Physics.OverlapBox(this.transform.position, new Vector3(6, 0.4f, 7), Quaternion.identity, 1 << LayerMask.NameToLayer("Moster"));
        foreach (Collider item in colliders)
        {
            print(item.transform.name + "收到大招伤害");
            if (JudgeColliderTag(item) != null)
            {
                JudgeColliderTag(item).Wound(Atk + 10);
            }
            else if (JudgeColliderBossTag(item) != null)
            {
                JudgeColliderBossTag(item).Wound(Atk + 10);
            }
            else
            {
                item.GetComponent<BumbleMoster>().Wound(Atk + 10);
            }
        }

        //加血
        if (Hp + 20 >= InitHp)
        {
            // The heal is capped: Hp 90 with InitHp 100 becomes 100, not 110.
            Hp = InitHp;
        }
        else
        {
            Hp += 20;
        }
        //加攻击
        Atk += 3;
        Def += 2;
        // The damage effect returns to the pool after the default 0.3 s.
        StartCoroutine(EnterPool("Effects/FinalSkillDamageGreen", effectPrefab));
    }

    public void WoundEffectEvent()
    {
        // The blood effect is placed 0.8 above and 0.3 behind the player and returned to the pool
        // after 1 s.
        GameObject effectPrefab = Pool.Instance.GetObj("Effects/BloodEffct");
        effectPrefab.transform.position = this.gameObject.transform.position + this.gameObject.transform.up * 0.8f + transform.forward * -0.3f;
        StartCoroutine(EnterPool("Effects/BloodEffct", effectPrefab,1));
    }
    #endregion

    #region  辅助功能函数
    /// <summary>
    /// Maps a regular monster tag to its component. Any other tag gives null, so the caller goes on
    /// to the boss check.
    /// </summary>
    public BaseMoster JudgeColliderTag(Collider collider)
    {
        if (collider.CompareTag("Bat"))
        {
            return collider.gameObject.GetComponent<BatMoster>();
        }
        if (collider.CompareTag("Egglet"))
        {
            return collider.gameObject.GetComponent<EggletMoster>();
        }
        if (collider.CompareTag("Phantom"))
        {
            return collider.gameObject.GetComponent<PhantomMoster>();
        }
        if (collider.CompareTag("Spider"))
        {
            return collider.gameObject.GetComponent<SpiderMoster>();
        }
        return null;
    }

    public BossMoster JudgeColliderBossTag(Collider collider)
    {
        if(collider.CompareTag("BossShadow"))
        {
            return collider.gameObject.GetComponent<BossShadow>();
        }
        if (collider.CompareTag("BossSpiderKing"))
        {
            return collider.gameObject.GetComponent<BossSpiderKing>();
        }
        return null;
    }
    //回池协程
    private IEnumerator EnterPool(string name, GameObject obj, float time = 0.3f)
    {
        // After the given seconds, the object is handed back under the path it was taken with from
        // Pool.Instance.GetObj, or under the object's own name for the player.
        yield return new WaitForSeconds(time);

        Pool.Instance.SetObj(name, obj);
    }
    #endregion

}
