/*
 * Drives the game through clicks, key presses and sent events to pin down results that are easy to
 * get wrong. These include which save a row shows after a search reorders the list, which death
 * opens victory, and whether a key rebound in settings works in the same run. It also covers the
 * final skill's reach, patrols that start with no points, the TestJump script and an XML round
 * trip of SerizlizerDictionary.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Faults that gave wrong results.
public class FaultTests : GameTest
{
    /// <summary>
    /// Reads the Text on the named object itself, unlike the menu tests, which read a child's text.
    /// </summary>
    static string Label(string name) => Find(name).GetComponent<Text>().text;

    [Fact]
    public void A_save_moved_to_the_top_by_a_search_shows_its_own_data_and_each_other_save_its_own()
    {
        Saves(new PlayerInfo { UID = 1, PlayerName = "Ann" }, new PlayerInfo { UID = 2, PlayerName = "Bob", PlayerHp = 80, CurrentTaskID = 3, isFinshTask = true },
            new PlayerInfo { UID = 3, PlayerName = "Cid", CurrentTaskID = 2 });
        // Searching for 2 moves Bob to the top, so clicking Bob checks that the row shows Bob's
        // record and not the record that first held that place.
        Do("click ContinueGameButton", "type SerchFilesInputField 2", "click Bob");
        // Bob's task 3 with isFinshTask gives both task labels the same finished text. Cid's task
        // 2 finishes only the first task, and Ann's defaults give 50 Hp with neither task
        // finished.
        Assert.Equal(("80", "完成", "完成"), (Label("HpValue"), Label("Task1Value"), Label("Task2Value")));
        Do("click Cid");
        Assert.Equal(("完成", "未完成"), (Label("Task1Value"), Label("Task2Value")));
        Do("click Ann");
        Assert.Equal(("50", "未完成", "未完成"), (Label("HpValue"), Label("Task1Value"), Label("Task2Value")));
    }

    [Fact]
    public void Only_the_boss_own_death_opens_the_victory_panel()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 1 });
        Talk(1);
        Place("Player001", -19, 217);
        // The boss's skill hurts the player but must neither open victory nor unlock Sword6_L.
        Do("send BossShadow BossShadowSkill2Event", "wait 1");
        Assert.True(Player.Hp < 50);
        Assert.DoesNotContain("VictoryPanel", Do("look"));
        Assert.False(JsonMgr.Instance.LoadData<BagData>("BagData").BagDataList[0].Sword6_L_State);
        Script<BossShadow>().Die();
        // Victory shows only after the boss's own Die and a wait of more than 3 s.
        Assert.Contains("VictoryPanel", Do("wait 3.1", "look"));
    }

    [Fact]
    public void A_key_rebound_in_the_settings_is_the_key_played_with_in_the_same_run()
    {
        // The key is rebound to K in settings before the save is created, so the new run must use
        // the changed binding.
        Do("click SettingGameButton", "click OperationButton", "click Skill1Key", "press K", "wait 0.05", "click SaveExitButton",
            "click BeginGameButton", "type InputUID 5", "type InputName Bo", "click CreateSureButton", "wait 0.5", "press Q", "wait 0.05");
        var parameters = Find("Player001").GetComponent<Animator>().parameters;
        // After Q, the Skill1 parameter is absent.
        Assert.False(parameters.ContainsKey("Skill1"));
        Do("press K", "wait 0.05", "press I", "wait 0.05");
        Assert.True((bool)parameters["Skill1"]);
        Assert.Equal("K", Label("Skill1NameValue"));
    }

    [Fact]
    public void The_final_skill_hurts_the_bumble_beside_the_player()
    {
        Play(new PlayerInfo { UID = 1 });
        BumbleMoster bumble = Script<BumbleMoster>();
        Place("Player001", bumble.transform.position.x + 1.1f, bumble.transform.position.z);
        Do("press R", "wait 0.05", "send Player001 FianlSkillEffect");
        // The test expects Bumble Hp of 30 - (25 - 2) = 7.
        Assert.Equal(30 - (25 - 2), bumble.Hp);
    }

    [Fact]
    public void A_patrol_that_starts_with_no_points_walks_to_the_first_point_added_later()
    {
        Play(new PlayerInfo { UID = 1 });
        float x = -40;
        foreach (Type type in new[] { typeof(BatMoster), typeof(EggletMoster), typeof(PhantomMoster), typeof(SpiderMoster), typeof(BumbleMoster) })
        {
            // Prefab names are the type names without Moster; for example, BatMoster loads
            // Prefabs/Monsters/Bat.
            GameObject monster = Pool.Instance.GetObj("Prefabs/Monsters/" + type.Name.Replace("Moster", ""));
            // Each monster stands 10 units further along x (-50, -60, ...).
            monster.transform.position = new Vector3(x -= 10, 0, -40);
            // dynamic lets the test set isPatrol and call AddVector3 on all five types through one
            // variable.
            dynamic patrol = monster.AddComponent(type);
            patrol.isPatrol = true;
            Do("wait 0.1");
            patrol.AddVector3(new Vector3(x, 0, -30));
            Do("wait 1");
            // Reaching past z -39 within one second shows the monster moved toward the point added
            // at z -30.
            Assert.True(monster.transform.position.z > -39, type.Name);
        }
    }

    [Fact]
    public void TestJump_jumps_on_Space_and_lands_again()
    {
        Play(new PlayerInfo { UID = 1 });
        var body = new GameObject("Jumper");
        body.AddComponent<CharacterController>();
        body.AddComponent<TestJump>();
        body.transform.position = new Vector3(-20, 1, -20);
        Do("wait 0.1", "press Space", "wait 0.2");
        Assert.True(body.transform.position.y > 1.5f);
        Do("wait 2");
        // The body is back at y 1, to two decimal places, within two seconds.
        Assert.Equal(1, body.transform.position.y, 2);
    }

    public class Holder
    {
        public SerizlizerDictionary<int, string> Names = new SerizlizerDictionary<int, string>();
        public int After;
    }

    [Fact]
    public void A_dictionary_saved_empty_or_full_reads_back_with_what_follows_it()
    {
        var serializer = new XmlSerializer(typeof(Holder));
        // Each Holder carries After 9 behind its dictionary, once empty and once with one entry.
        // After reading 9 back shows the dictionary's reading stops at its own element.
        foreach (Holder saved in new[] { new Holder { After = 9 }, new Holder { Names = { [1] = "Ann" }, After = 9 } })
        {
            var text = new StringWriter();
            serializer.Serialize(text, saved);
            var back = (Holder)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal((saved.Names.Count, 9), (back.Names.Count, back.After));
        }
    }
}
