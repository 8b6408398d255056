/*
 * Drives the shadow boss each frame: Update measures the distance to the player, lets ChangeState
 * pick a state, then runs the matching action. A hit pauses this loop until the WoundCD countdown
 * ends. Stats come from the Boss row of the monster table on every enable. SkillCD links the plain
 * attack to the skills: attack frames drain it, and once it is negative the next close-range frame
 * picks a skill and rolls a new cooldown. The public event methods do the actual hit checks
 * against the Player layer.
 */
using UnityEngine;

public class BossShadow : BossMoster
{
    /// <summary>
    /// Makes Die run only once per life; cleared on every enable.
    /// </summary>
    private bool isDie;
    public float DistanceToPlayer;
    private BossState ShadowState;
    /// <summary>
    /// Defence used in the damage math; each Skill1 hit lowers it by one but never below one, and
    /// enabling restores it from Def.
    /// </summary>
    public int NowDef;
    public int InitHp;
    private GameObject obj;
    /// <summary>
    /// Seconds left in the hit pause; while above zero Update skips all state logic.
    /// </summary>
    private float WoundCD;
    private MosterInfo mosterinfo;
    /// <summary>
    /// Attack time left before a skill is chosen; starts at 0.5 and is re-rolled to 0.2 to 1.0
    /// seconds after each skill.
    /// </summary>
    private float SkillCD = 0.5f;
    private float MosterTurnRotationSpeed = 2.5f;
    private void OnEnable ()
    {
        isDie = false;
        Init ();
        // The enum value is cast straight to a list index, so the table rows must be in MosterName
        // order.
        mosterinfo = mosterData.MosterDataList[(int)MosterName.Boss];
        Hp = InitHp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        NowDef = Def = mosterinfo.Def;
        Speed = mosterinfo.Speed;
    }
    void Start ()
    {
        // Found by hierarchy path; Update and ChangeState read its position every frame, so the
        // player must exist when Start runs.
        obj = GameObject.Find ("Prefabs/Player001");
        DistanceToPlayer = Vector3.Distance (transform.position, obj.transform.position);
        ShadowState = BossState.Stunned;
    }
    void Update ()
    {
        DistanceToPlayer = Vector3.Distance (transform.position, obj.transform.position);
        // An exact zero check works because the countdown below is clamped to 0 instead of being
        // left negative.
        if (WoundCD == 0)
        {
            ChangeState ();
            switch (ShadowState)
            {
                case BossState.Stunned:
                    idle ();
                    break;
                case BossState.FollowUp:
                    Move ();
                    break;
                case BossState.Atk:
                    BossAtk ();
                    break;
                case BossState.ChooseSkill:
                    Skills ();
                    break;
                case BossState.WoundAndDie:
                    break;
            }
        }
        else
        {
            WoundCD -= Time.deltaTime;
            if (WoundCD < 0)
            {
                WoundCD = 0;
            }
        }
    }
    public override void idle ()
    {
        base.idle ();
        MosterAnimator.SetFloat ("MoveSpeed", 0);
    }
    public override void Move ()
    {
        base.Move ();
        // The blend value grows with distance: 1 at 15 units, 0.4 at 6.
        MosterAnimator.SetFloat ("MoveSpeed", DistanceToPlayer / 15);
        // Beyond 8 units speed scales with distance, e.g. Speed 3 at 15 units gives 3*2*15/15 = 6
        // units per second; within 8 it is a fixed 3*2*0.4 = 2.4.
        if (DistanceToPlayer > 8)
        {
            MosterCharacter.Move (transform.forward * Speed * 2 * DistanceToPlayer / 15 * Time.deltaTime);
        }
        else
        {
            MosterCharacter.Move (transform.forward * Speed * 2 * 0.4f * Time.deltaTime);
        }

    }

    public override void Skills ()
    {
        base.Skills ();
        // Looks for the player in an axis-aligned 7 x 5 x 7 box (half extents 3.5, 2.5, 3.5)
        // centred on the boss.
        Collider[] colliders = Physics.OverlapBox (transform.position, new Vector3 (3.5f, 2.5f, 3.5f), Quaternion.identity, 1 << LayerMask.NameToLayer ("Player"));
        // Rate stays 100 when the box is empty, which picks ProjectileAtk; otherwise the last
        // collider's roll decides. The integer roll runs from 0 to Phy - 1, so with Phy 80
        // CallSpell comes up 20 times in 80.
        int Rate = 100;
        foreach (var item in colliders)
        {
            TestPlayer testPlayer = item.GetComponent<TestPlayer> ();
            Rate = Random.Range (0, testPlayer.Phy);
        }
        if (Rate < 20)
        {
            MosterAnimator.SetTrigger ("CallSpell");
        }
        else
        {
            MosterAnimator.SetTrigger ("ProjectileAtk");
        }
        SkillCD = Random.Range (0.2f, 1.0f);
    }
    public override void Wound (int Damage)
    {
        // WoundAndDie plus a 0.5 second WoundCD freezes the AI, since Update skips ChangeState
        // until the pause runs out.
        ShadowState = BossState.WoundAndDie;
        WoundCD = 0.5f;
        base.Wound (Damage);
        // Damage beyond NowDef is subtracted: 30 against 10 removes 20 Hp, and 8 against 10
        // removes nothing. Hp is checked before subtracting, so the hit that takes Hp to 0 still
        // plays Hurt, and Die runs on the next hit.
        if (Hp > 0)
        {
            Hp = (Damage - NowDef) > 0 ? Hp - (Damage - NowDef) : Hp;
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
    public override void BossAtk ()
    {
        base.BossAtk ();
        // Runs every frame in Atk, setting the trigger again each time and draining SkillCD by the
        // frame time.
        MosterAnimator.SetTrigger ("Atk");
        SkillCD -= Time.deltaTime;
    }
    public override void Die ()
    {
        // Set first so that Wound and ChangeState stop reacting to this boss.
        isDie = true;
        base.Die ();
        MosterAnimator.SetTrigger ("Die");
        // Sound entry 2 is selected and the sound settings are reloaded, which plays the boss's
        // death sound.
        XMLGameDataMgr.MusicSoundIndex = 2;
        XMLGameDataMgr.Instance.loadMusicSoundData ();
        Speed = 0;
        // After 3 seconds BossEnterPool returns the boss under its own name and, because the
        // object is the boss, shows VictoryPanel.
        StartCoroutine (BossEnterPool (gameObject.name, gameObject, 3f));
    }
    private void OnCollisionEnter (Collision collision)
    {
        GameObject other = collision.gameObject;
        Collider otherCollider = collision.collider;
        if (other.CompareTag ("Skill1"))
        {
            ProjectileMover projectileMover = otherCollider.GetComponent<ProjectileMover> ();
            Wound (projectileMover.SkillDamage);
            // The defence cut comes after Wound, so it only affects later hits.
            NowDef = (NowDef - 1) > 0 ? NowDef - 1 : NowDef;
        }
        else if (other.CompareTag ("Skill2"))
        {
            ProjectileMover projectileMover = otherCollider.GetComponent<ProjectileMover> ();
            Wound (projectileMover.SkillDamage);
        }
    }
    public override void ChangeState ()
    {
        base.ChangeState ();
        // Beyond 30 units nothing is assigned and the previous state stays, including WoundAndDie
        // after a hit.
        if (isDie == false && DistanceToPlayer <= 30)
        {
            Vector3 OriginToTarget = obj.transform.position - transform.position;
            DistanceToPlayer = OriginToTarget.magnitude;

            Quaternion MosterTargetRotation = Quaternion.LookRotation (OriginToTarget);
            // The boss turns toward the player before the state is picked; the distance is passed
            // as the slerp scale, so a farther player is tracked faster.
            transform.rotation = turnAngleAnimator (transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed, DistanceToPlayer);

            // Inside 3 units the boss attacks while SkillCD is zero or more, and picks a skill
            // once attack frames push it negative; farther out it chases.
            if (DistanceToPlayer < 3)
            {
                if (SkillCD >= 0)
                {
                    ShadowState = BossState.Atk;
                }
                else
                {
                    ShadowState = BossState.ChooseSkill;
                }
            }
            else
            {
                ShadowState = BossState.FollowUp;
            }
        }
    }
    /// <summary>
    /// The TurnRotationSpeed argument is ignored; the field MosterTurnRotationSpeed sets the turn
    /// rate instead.
    /// </summary>
    public Quaternion turnAngleAnimator (Quaternion FromRotation, Quaternion TargetRotation, float TurnRotationSpeed, float SpeedScale = 1f)
    {
        // Also writes the move blend, which idle or Move later in the same frame overwrites.
        MosterAnimator.SetFloat ("MoveSpeed", DistanceToPlayer / 15);
        // t = deltaTime * 2.5 * distance: at 0.02 s and 10 units that is 0.5, half the remaining
        // angle per frame; from 20 units on t reaches 1 and the boss snaps to face the player,
        // since Slerp clamps t.
        FromRotation = Quaternion.Slerp (FromRotation, TargetRotation, Time.deltaTime * MosterTurnRotationSpeed * SpeedScale);
        return FromRotation;
    }
    public void BossShadowEvent ()
    {
        // Basic attack hit check: a sphere of radius 0.6, 2.2 units ahead and 1.8 up; each
        // Player-layer collider inside takes Atk.
        Collider[] colliders = Physics.OverlapSphere (transform.position + transform.forward * 2.2f + transform.up * 1.8f, 0.6f, 1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被BossShadow打到啦");
            item.GetComponent<TestPlayer> ().Wound (Atk);
        }
    }
    public void BossShadowSkill1Event ()
    {
        // Skill1 covers a capsule of radius 0.6 from 1.6 to 6 units ahead at height 1.3. Each
        // player collider hit spawns a pooled effect at the near end, turned like the boss, and
        // takes Atk + 5.
        Collider[] colliders = Physics.OverlapCapsule (transform.position + transform.forward * 1.6f + transform.up * 1.3f,
        transform.position + transform.forward * 6 + transform.up * 1.3f, 0.6f, 1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被BossShadow技能1打到啦");
            GameObject effect = Pool.Instance.GetObj ("Effects/BossSkill1RedShadow");
            effect.transform.rotation = transform.rotation;
            effect.transform.position = this.gameObject.transform.position + transform.forward * 1.6f + transform.up * 1.3f;
            item.GetComponent<TestPlayer> ().Wound (Atk + 5);
            // Effects use the 0.3 second default delay.
            StartCoroutine (BossEnterPool ("Effects/BossSkill1RedShadow", effect));
        }
    }
    public void BossShadowSkill2Event ()
    {
        // Skill2 uses an axis-aligned box centred on the boss, 8 wide, 1 high and 10 deep, so its
        // reach does not turn with the boss.
        Collider[] colliders = Physics.OverlapBox (transform.position, new Vector3 (4f, 0.5f, 5), Quaternion.identity,
            1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被BossShadow技能2打到啦");
            GameObject effect = Pool.Instance.GetObj ("Effects/BossSkill2SmokeShadow");
            effect.transform.position = this.gameObject.transform.position;
            TestPlayer testPlayer = item.GetComponent<TestPlayer> ();
            // Each hit costs the player 25 Phy, narrowing the roll in Skills and so making
            // CallSpell likelier, then deals Atk + 2.
            testPlayer.Phy -= 25;
            item.GetComponent<TestPlayer> ().Wound (Atk + 2);
            StartCoroutine (BossEnterPool ("Effects/BossSkill2SmokeShadow", effect));
        }
    }
}
