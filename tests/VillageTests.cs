/*
 * Tests for the village scene, run through the GameTest base class: each test starts play with a
 * PlayerInfo, drives input and animation events as command strings, and then checks scene objects,
 * the text from "look", scripts read by reflection, and saved JSON data. They cover the HUD,
 * monster spawn and respawn, movement and camera, combat numbers, monster chase and return, player
 * death, the NPC dialog, the bag and info panels, and leaving scenes. Several checks depend on
 * Time.timeScale being 0 while a panel is open and 1 again after it closes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 7 to 12 and 16 to 18: the village, the player and its panels.
public class VillageTests : GameTest
{
    /// <summary>
    /// Takes the monster script to be the last MonoBehaviour on the object, so it depends on
    /// component order.
    /// </summary>
    static MonoBehaviour Monster(GameObject g) => g.components.OfType<MonoBehaviour>().Last();
    /// <summary>
    /// Reads a public instance field by reflection, because the monster scripts are handled only as
    /// MonoBehaviour here; a wrong name makes GetField return null and the call throw.
    /// </summary>
    static T Field<T>(MonoBehaviour script, string name) => (T)script.GetType().GetField(name).GetValue(script);
    static bool Shown(string name) => Find(name).activeSelf;

    [Fact]
    public void The_village_shows_the_HUD_spawns_six_monsters_and_brings_them_back_after_they_die()
    {
        // At the start both bars are full (fill 1), the name is shown and all three skill labels
        // are present.
        Play(new PlayerInfo { UID = 1, PlayerName = "Ann" });
        string hud = Do("look");
        foreach (string shown in new[] { "PlayerName \"Ann\"", "ImageHp [image] 1", "ImagePhy [image] 1", "\"技能1:Q\"", "\"技能2:E\"", "\"大招:R\"" })
        {
            Assert.Contains(shown, hud);
        }
        Assert.Equal(Vector3.zero, Find("Player001").transform.position);
        Assert.Equal("Music/VillageMusic", Find("MusicBackObject").GetComponent<AudioSource>().clip.name);
        // Five names give six scripts, so one name matches two objects; the expected list below
        // follows this name order.
        MonoBehaviour[] monsters = new[] { "Egglet", "Bat", "Phantom", "Bumble", "Spider" }.SelectMany(All).Select(Monster).ToArray();
        Assert.Equal(new[] { "(0.00, 0.00, 3.00) False", "(20.00, 0.00, 0.00) False", "(34.00, 0.00, 12.00) True",
                "(50.00, 0.00, 100.00) False", "(0.00, 0.00, 62.00) True", "(6.00, 0.00, 100.00) True" },
            monsters.Select(m => Field<Vector3>(m, "MosterInitPosition") + " " + Field<bool>(m, "isPatrol")));

        // Each monster is killed by invoking its Die method directly, so no damage is needed.
        foreach (MonoBehaviour m in monsters)
        {
            m.GetType().GetMethod("Die").Invoke(m, null);
        }
        // Dead monsters are hidden after about two seconds and come back within about three more
        // seconds.
        Do("wait 2.1");
        Assert.All(monsters, m => Assert.False(m.gameObject.activeSelf));
        Do("wait 3.1");
        // A respawned monster must also have its Hp restored to InitHp.
        Assert.All(monsters, m => Assert.True(m.gameObject.activeSelf && Field<int>(m, "Hp") == Field<int>(m, "InitHp")));
    }

    [Fact]
    public void Keys_move_run_jump_and_roll_the_player_and_the_mouse_turns_tilts_and_zooms_the_camera()
    {
        Play(new PlayerInfo { UID = 1 });
        Transform player = Find("Player001").transform, camera = Find("Main Camera").transform;
        Do("press D 60", "wait 1");
        // Walking speed gives 1.5 units in a second; with LeftShift the next second covers 2.7.
        Assert.Equal(1.5f, player.position.x, 2);
        Do("press LeftShift", "press D 60", "wait 1");
        Assert.Equal(1.5f + 2.7f, player.position.x, 2);
        Do("wait 0.05");
        // The camera follows at a fixed offset of 4 up and 6 behind.
        Assert.Equal(new Vector3(0, 4, -6), camera.position - player.position);

        Do("press Space", "wait 0.3");
        Assert.True(player.position.y > 1);
        Do("wait 2.5");
        // The jump lifts the player above 1 and lands back at y = 0 within 2.5 seconds.
        Assert.Equal(0, player.position.y, 2);
        Do("press LeftControl", "wait 0.05");
        Assert.True((bool)player.GetComponent<Animator>().parameters["Roll"]);

        Do("axis Mouse X 1 30", "wait 0.5");
        // Mouse X turns the player and the camera together by the same 10 degrees.
        Assert.Equal(10, player.eulerAngles.y, 1);
        Assert.Equal(10, camera.eulerAngles.y, 1);
        Do("axis Mouse Y 1 240", "wait 4");
        // Long Mouse Y input up and then down ends in narrow pitch ranges, so the pitch is held
        // within limits.
        Assert.InRange(camera.eulerAngles.x, 55, 60);
        Do("axis Mouse Y -1 480", "wait 8");
        Assert.InRange(camera.eulerAngles.x, 3, 8);
        Do("axis Mouse ScrollWheel 1 60", "wait 1");
        // Scrolling in one direction stops at a distance of 17 and in the other at 2.5; Mouse2
        // resets it to the default length of (0, 4, -6), about 7.2.
        Assert.Equal(17, (camera.position - player.position).magnitude, 2);
        Do("axis Mouse ScrollWheel -1 60", "wait 1");
        Assert.Equal(2.5f, (camera.position - player.position).magnitude, 2);
        Do("press Mouse2", "wait 0.05");
        Assert.Equal(new Vector3(0, 4, -6).magnitude, (camera.position - player.position).magnitude, 1);
    }

    [Fact]
    public void Attacks_and_skills_hurt_a_monster_by_their_damage_less_its_Def_and_cost_Phy()
    {
        Play(new PlayerInfo { UID = 1 });
        var egglet = Script<EggletMoster>();
        Place("Player001", 0, -4);
        // The hit is triggered by sending the skill's event by name rather than by waiting for the
        // animation.
        Do("press Q", "wait 0.05", "send Player001 Skill1EffectFirst", "wait 0.5");
        // Q costs 30 Phy (100 to 70) and deals 10 less Def 2, so Hp goes from 30 to 22; Def then
        // drops to 1.
        Assert.Equal((70, 30 - (10 - 2), 1), (Player.Phy, egglet.Hp, egglet.NowDef));
        // About half a second after Q, the cooldown mask is still partly filled.
        Assert.InRange(Find("Skill1IamgeMask").GetComponent<Image>().fillAmount, 0.3f, 0.5f);
        Do("press E", "wait 0.05", "send Player001 Skill2Effect", "wait 0.5");
        // E costs 40 Phy (70 to 30) and deals 25 less Def 1 = 24, so Hp goes to 22 - 24 = -2 and
        // the Hp bar shows 0.
        Assert.Equal((30, 22 - (25 - 1)), (Player.Phy, egglet.Hp));
        Assert.Equal(0, Find("Egglet").transform.Find("Hpinfo").GetComponent<Image>().fillAmount);

        Place("Player001", 0, 0.5f);
        // The normal attack costs 15 Phy (30 to 15) and is enough to kill the egglet, which has no
        // Hp left.
        Do("press Mouse1", "wait 0.05", "send Player001 PhyAtkDetection");
        Assert.Equal(15, Player.Phy);
        Assert.True(egglet.isDie);
        Do("wait 2.1");
        Assert.False(egglet.gameObject.activeSelf);

        // A Phy bar fill of 0.15 is 15 of 100; five seconds later Phy has risen by 10.
        Assert.Equal(0.15f, Find("ImagePhy").GetComponent<Image>().fillAmount, 2);
        Do("wait 5");
        Assert.Equal(25, Player.Phy);
    }

    [Fact]
    public void A_monster_that_notices_the_player_chases_and_bites_it_and_goes_home_when_it_is_gone()
    {
        Play(new PlayerInfo { UID = 1 });
        var egglet = Script<EggletMoster>();
        // Running toward the egglet from its home at (0, 0, 3) makes it leave home and start its
        // attack.
        Do("press LeftShift", "press W 15", "wait 2");
        Assert.True((egglet.transform.position - new Vector3(0, 0, 3)).magnitude > 0.5f);
        Assert.True((bool)egglet.GetComponent<Animator>().parameters["Atk"]);
        Do("send Egglet HeadAtkEvent");
        // One bite deals 5 less the player's Def 2, so Hp goes from 50 to 47.
        Assert.Equal(50 - (5 - 2), Player.Hp);
        Do("press S 300", "wait 12");
        // Once the player backs away, the egglet returns to within 0.4 of its home.
        Assert.True((egglet.transform.position - new Vector3(0, 0, 3)).magnitude < 0.4f);
    }

    [Fact]
    public void The_player_dies_on_the_hit_after_0_Hp_and_sure_returns_to_the_village()
    {
        Play(new PlayerInfo { UID = 1 });
        Do("press LeftShift", "press W 15", "wait 2");
        for (int i = 0; i < 17; i++)
        {
            Do("send Egglet HeadAtkEvent");
        }
        // After 17 bites Hp is 50 - 51 = -1, yet no death panel is shown; only the 18th hit kills.
        Assert.Equal(50 - 17 * 3, Player.Hp);
        Assert.DoesNotContain("PlayerDiePanel", Do("look"));
        Do("send Egglet HeadAtkEvent");
        Assert.Contains("PlayerDiePanel", Do("look"));
        Assert.Equal(("Sound/PlayerDie", 0f), (Find("MusicSoundObject").GetComponent<AudioSource>().clip.name, Time.timeScale));
        Do("click buttonSure", "wait 0.1");
        // Choosing sure on the death panel reloads the village at normal speed with Hp back at 50.
        Assert.Equal(("ReceiveTask", 1f, 50), (Scene, Time.timeScale, Player.Hp));
    }

    [Fact]
    public void Near_the_NPC_key_5_opens_the_dialog_and_sure_starts_task_1_in_the_forest()
    {
        Play(new PlayerInfo { UID = 1, PlayerName = "Ann" });
        Assert.False(Shown("DialogObject"));
        // Walking left brings the player near the NPC, which shows the dialog prompt; Mouse0 opens
        // the dialog and pauses the game.
        Do("press A 150", "wait 2.5");
        Assert.True(Shown("DialogObject"));
        string dialog = Do("press Mouse0", "wait 0.05", "look");
        Assert.Contains("DiaLogName \"NPC\"", dialog);
        Assert.Equal(0, Time.timeScale);
        Do("click buttonCancel");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("DialogPanel", Do("look"));
        Do("press Mouse0", "wait 0.05");
        // The first sure moves the dialog to the player's line and the second starts task 1.
        Assert.Contains("DiaLogName \"Ann\"", Do("click buttonSure", "look"));
        Do("click buttonSure", "wait 0.1");
        Assert.Equal(("FirstTaskScene", 1f), (Scene, Time.timeScale));
        PlayerInfo saved = JsonMgr.Instance.LoadData<PlayerData>("PlayerData").PlayerDataList.Single();
        // Starting the task saves a single player entry with task 1 set and not finished.
        Assert.Equal((1, false), (saved.CurrentTaskID, saved.isFinshTask));
        Assert.Single(All("BossShadow"));
        // The forest has one boss shadow and seven of these monsters.
        Assert.Equal(7, new[] { "Bat", "Spider", "Phantom", "Bumble" }.SelectMany(All).Count());
    }

    [Fact]
    public void The_bag_pauses_shows_only_unlocked_swords_and_switches_the_one_held()
    {
        Play(new PlayerInfo { UID = 1 });
        BagData bags = JsonMgr.Instance.LoadData<BagData>("BagData");
        // Sword6_L is unlocked in the saved bag data before the bag opens, so the bag shows what
        // is saved.
        bags.BagDataList[0].Sword6_L_State = true;
        JsonMgr.Instance.SaveData(bags, "BagData");
        string bag = Do("press B", "wait 0.05", "look");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("\"Sword6_L\"", bag);
        Assert.DoesNotContain("\"Sword7_L\"", bag);
        // A locked sword is neither listed nor clickable.
        Assert.Contains("can't be clicked", Do("click Sword7_L"));
        Do("click Sword6_L");
        // Choosing a sword shows only that sword and hides the others.
        Assert.Equal((false, true, false), (Shown("Sword3_L"), Shown("Sword6_L"), Shown("Sword7_L")));
        Do("click ButtonClose");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("BagPanel", Do("look"));
    }

    [Fact]
    public void Player_info_shows_the_stats_name_and_skill_keys_while_paused()
    {
        Play(new PlayerInfo { UID = 1, PlayerName = "Ann" });
        string info = Do("press I", "wait 0.05", "look");
        foreach (string shown in new[] { "HpValue \"50\"", "PhyValue \"100\"", "AtkValue \"15\"", "DefValue \"2\"", "PlayerName \"Ann\"",
            "Skill1NameValue \"Q\"", "Skill2NameValue \"E\"", "FianlSkillNameValue \"R\"" })
        {
            Assert.Contains(shown, info);
        }
        Assert.Equal(0, Time.timeScale);
        Do("click CloseButton");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Leaving_goes_from_a_task_scene_to_the_village_and_from_the_village_to_the_menu()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 1 });
        // Cancelling the leave prompt keeps the village open at normal speed.
        Do("press Escape", "wait 0.05", "click buttonCancel");
        Assert.Equal(("ReceiveTask", 1f), (Scene, Time.timeScale));
        Talk(1);
        Assert.Equal("FirstTaskScene", Scene);
        // Leaving a task scene goes back to the village, and leaving the village goes to the start
        // menu.
        Do("press Escape", "wait 0.05", "click buttonSure", "wait 0.1");
        Assert.Equal("ReceiveTask", Scene);
        Do("press Escape", "wait 0.05", "click buttonSure", "wait 0.1");
        Assert.Equal("InitGameScene", Scene);
        Assert.Contains("BeginGameButton", Do("look"));
    }
}
