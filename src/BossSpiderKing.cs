/*
 * Runs the spider king boss with the same per-frame loop as the shadow boss: distance check, then
 * ChangeState, then the action for the chosen state. The loop pauses while WoundCD counts down
 * after a hit. Its own numbers differ: stats from the BossSpider row, a 20-unit awareness range
 * and a 2.7-unit attack range. It also has a 0.3 second hit pause and skill cooldowns of 0.2 to
 * 0.6 seconds. The public event methods do the hit checks against the Player layer and spawn
 * pooled effects.
 */
using UnityEngine;

public class BossSpiderKing : BossMoster
{
    /// <summary>
    /// Makes Die run only once per life; cleared on enable.
    /// </summary>
    private bool isDie;
    public float DistanceToPlayer;
    private BossState ShadowState;
    /// <summary>
    /// Defence used in damage; Skill1 hits lower it by one each, never below one, and enabling
    /// restores it from Def.
    /// </summary>
    public int NowDef;
    public int InitHp;
    private GameObject obj;
    /// <summary>
    /// Seconds left in the hit pause; Update skips state logic until it is back to exactly 0.
    /// </summary>
    private float WoundCD;
    private MosterInfo mosterinfo;
    /// <summary>
    /// Attack time before a skill; starts at 0.4 and is re-rolled after each skill.
    /// </summary>
    private float SkillCD = 0.4f;
    private float MosterTurnRotationSpeed = 3;
    private void OnEnable ()
    {
        isDie = false;
        Init ();
        // The MosterName value is used directly as the row index into the loaded list.
        mosterinfo = mosterData.MosterDataList[(int)MosterName.BossSpider];
        Hp = InitHp = mosterinfo.Hp;
        Atk = mosterinfo.Atk;
        NowDef = Def = mosterinfo.Def;
        Speed = mosterinfo.Speed;
    }
    void Start ()
    {
        // Found by hierarchy path and read every frame, so the player must exist when Start runs.
        obj = GameObject.Find ("Prefabs/Player001");
        ShadowState = BossState.Stunned;
    }

    void Update ()
    {
        // Refreshed before ChangeState reads it, which matters on the first frame because Start
        // leaves it unset.
        DistanceToPlayer = Vector3.Distance (transform.position, obj.transform.position);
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
            // Clamped to exactly 0 so the == 0 check above resumes the AI.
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
        // The blend is distance / 15, e.g. 0.8 at 12 units.
        MosterAnimator.SetFloat ("MoveSpeed", DistanceToPlayer / 15);
        // Beyond 8 units speed grows with distance, e.g. Speed 4 at 12 units gives 4*2*12/15 = 6.4
        // per second; within 8 it is a fixed 4*2*0.4 = 3.2.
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
        // Checks an axis-aligned 7 x 5 x 7 box around the boss for the player.
        Collider[] colliders = Physics.OverlapBox (transform.position, new Vector3 (3.5f, 2.5f, 3.5f), Quaternion.identity, 1 << LayerMask.NameToLayer ("Player"));
        // With nobody in the box Rate stays 100 and ProjectileAtk plays; otherwise the last
        // collider's roll from 0 to Phy - 1 decides, so Phy 40 gives CallSpell 20 times in 40.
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
        // Shorter than the shadow boss's range, so the spider returns to skills sooner.
        SkillCD = Random.Range (0.2f, 0.6f);
    }
    public override void Wound (int Damage)
    {
        // The 0.3 second pause skips all AI until it ends.
        ShadowState = BossState.WoundAndDie;
        WoundCD = 0.3f;
        base.Wound (Damage);
        if (Hp > 0)
        {
            // Only damage above NowDef counts: 25 against 5 removes 20 Hp. The hit that brings Hp
            // to 0 plays Hurt, and Die waits for the next hit.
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
        MosterAnimator.SetTrigger ("Atk");
        // Runs each frame in Atk, re-setting the trigger and draining SkillCD until it goes
        // negative.
        SkillCD -= Time.deltaTime;
    }
    public override void Die ()
    {
        // Set first so Wound and ChangeState ignore this boss from now on.
        isDie = true;
        base.Die ();
        MosterAnimator.SetTrigger ("Die");
        // Sound entry 3 is selected and reloaded as the spider's death sound.
        XMLGameDataMgr.MusicSoundIndex = 3;
        XMLGameDataMgr.Instance.loadMusicSoundData ();
        Speed = 0;
        // After 3 seconds the boss returns to the pool under its own name, which also shows
        // VictoryPanel.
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
            // Lowered after Wound, so the cut applies from the next hit.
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
        // Farther than 20 units nothing is assigned and the last state stays, so a hit far away
        // leaves the spider in WoundAndDie.
        if (isDie == false && DistanceToPlayer <= 20)
        {
            Vector3 OriginToTarget = obj.transform.position - transform.position;
            DistanceToPlayer = OriginToTarget.magnitude;


            Quaternion MosterTargetRotation = Quaternion.LookRotation (OriginToTarget);
            // Turning happens before the state choice, scaled by distance so distant players are
            // faced sooner.
            transform.rotation = turnAngleAnimator (transform.rotation, MosterTargetRotation, MosterTurnRotationSpeed, DistanceToPlayer);

            // Within 2.7 units the spider attacks until SkillCD turns negative, then chooses a
            // skill; otherwise it chases.
            if (DistanceToPlayer < 2.7f)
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
    /// The TurnRotationSpeed parameter is unused; the field MosterTurnRotationSpeed is used instead.
    /// </summary>
    public Quaternion turnAngleAnimator (Quaternion FromRotation, Quaternion TargetRotation, float TurnRotationSpeed, float SpeedScale = 1f)
    {
        MosterAnimator.SetFloat ("MoveSpeed", DistanceToPlayer / 15);
        // t = deltaTime * 3 * distance: 0.02 s at 10 units gives 0.6; from about 16.7 units t
        // reaches 1 and the turn completes in one frame.
        FromRotation = Quaternion.Slerp (FromRotation, TargetRotation, Time.deltaTime * MosterTurnRotationSpeed * SpeedScale);
        return FromRotation;

    }

    public void BossSpiderKingEvent ()
    {
        // Basic attack hit check: a low sphere of radius 0.5, 2.2 ahead and 0.3 up; each
        // Player-layer collider takes Atk.
        Collider[] colliders = Physics.OverlapSphere (transform.position + transform.forward * 2.2f + transform.up * 0.3f, 0.5f, 1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被BossSpiderKing打到啦");
            item.GetComponent<TestPlayer> ().Wound (Atk);
        }
    }
    public void BossSpiderKingSkill1Event ()
    {

        // Skill1 covers a capsule of radius 0.6 from 2 to 6.5 units ahead at height 0.5. Each
        // player collider hit gets a pooled effect at the near end, turned like the boss, and
        // takes Atk + 5.
        Collider[] colliders = Physics.OverlapCapsule (transform.position + transform.forward * 2f + transform.up * 0.5f,
         transform.position + transform.forward * 6.5f + transform.up * 0.5f, 0.6f, 1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被BossShadow技能1打到啦");
            GameObject effect = Pool.Instance.GetObj ("Effects/BossSpiderKingSkill1Blue");
            effect.transform.rotation = transform.rotation;
            effect.transform.position = this.gameObject.transform.position + transform.forward * 2f + transform.up * 0.5f;
            item.GetComponent<TestPlayer> ().Wound (Atk + 5);
            StartCoroutine (BossEnterPool ("Effects/BossSpiderKingSkill1Blue", effect));
        }
    }

    public void BossSpiderKingSkill2Event ()
    {
        // The box centre sits 4 units ahead along the facing, but the 8 x 1 x 8 box itself is not
        // rotated.
        Collider[] colliders = Physics.OverlapBox (transform.position + transform.forward * 4, new Vector3 (4f, 0.5f, 4), Quaternion.identity,
1 << LayerMask.NameToLayer ("Player"));
        foreach (var item in colliders)
        {
            print (item.gameObject.name + "被BossShadow技能2打到啦");
            GameObject effect = Pool.Instance.GetObj ("Effects/BossSpiderKingSkill2");
            effect.transform.position = this.gameObject.transform.position + transform.forward * 4;
            TestPlayer testPlayer = item.GetComponent<TestPlayer> ();
            // Each hit costs 15 Phy before Atk + 2 damage, which narrows the Skills roll.
            testPlayer.Phy -= 15;
            item.GetComponent<TestPlayer> ().Wound (Atk + 2);
            // The effect stays 2 seconds before returning to the pool.
            StartCoroutine (BossEnterPool ("Effects/BossSpiderKingSkill2", effect, 2f));
        }
    }
}
