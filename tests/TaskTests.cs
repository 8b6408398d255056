/*
 * Plays each task from the dialog onward and checks what the player meets there. It covers the
 * shadow boss in task 1 with its music, health bar, skill damage and death, the lightning tree in
 * task 2, and the spider king in the dungeon. It also checks the victory panel's rewards and its
 * return to the village with the saved task. Every test starts from one save and moves on through
 * Talk, then reads the scene, the audio clips and the saved data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 13 to 15: the bosses, the lightning tree and victory; and the dialog's way through the tasks.
public class TaskTests : GameTest
{
    /// <summary>
    /// Returns the clip name of the AudioSource on a named object. Saved expects exactly one save.
    /// </summary>
    static string Clip(string carrier) => Find(carrier).GetComponent<AudioSource>().clip.name;
    static PlayerInfo Saved => JsonMgr.Instance.LoadData<PlayerData>("PlayerData").PlayerDataList.Single();

    [Fact]
    public void BossShadow_meets_the_player_with_its_music_and_bar_hurts_it_and_dies_into_victory()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 1 });
        Talk(1);
        Assert.Equal("Music/ForestMusic", Clip("MusicBackObject"));
        Assert.False(Find("BossHpPos").activeSelf);
        // The player is placed near the boss; within 3 s the boss closes to 3 units, its bar shows
        // and the music changes.
        Place("Player001", -19, 212);
        Do("wait 3");
        var boss = Script<BossShadow>();
        Assert.InRange(boss.DistanceToPlayer, 0, 3);
        Assert.True(Find("BossHpPos").activeSelf);
        Assert.Equal("Music/BossMusic", Clip("MusicBackObject"));
        Do("send BossShadow BossShadowSkill2Event");
        // Skill 2 costs the player 12 + 2 - 2 = 12 Hp (from 50 to 38) and 25 Phy.
        Assert.Equal((50 - (12 + 2 - 2), 100 - 25), (Player.Hp, Player.Phy));

        // Twenty hits, 300 / 15, drain the bar to zero, and the twenty-first hit plays the death
        // sound.
        for (int i = 0; i < 300 / (20 - 5); i++)
        {
            Do("send Player001 PhyAtkDetection");
        }
        Assert.Equal(0, Find("BossHp").GetComponent<Image>().fillAmount);
        Do("send Player001 PhyAtkDetection");
        Assert.Equal("Sound/BossShadowDie", Clip("MusicSoundObject"));
        Do("wait 3.1");
        Assert.Contains("VictoryPanel", Do("look"));
    }

    [Fact]
    public void BossSpiderKing_chases_the_player_in_the_dungeon_and_its_skill_hurts_and_drains_Phy()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 3, isFinshTask = true });
        Talk(1);
        var boss = Script<BossSpiderKing>();
        // The spider king starts 17 to 20 units away and closes to within 2.7 units in 5 s.
        Assert.InRange(boss.DistanceToPlayer, 17, 20);
        Do("wait 5");
        Assert.InRange(boss.DistanceToPlayer, 0, 2.7f);
        Assert.True(Find("BossHpPos").activeSelf);
        Do("send BossSpiderKing BossSpiderKingSkill2Event");
        // Its skill costs 14 + 2 - 2 = 14 Hp (from 50 to 36) and 15 Phy.
        Assert.Equal((50 - (14 + 2 - 2), 100 - 15), (Player.Hp, Player.Phy));
    }

    [Fact]
    public void Near_the_lightning_tree_key_5_grows_it_and_opens_victory_3_seconds_later()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 2 });
        Talk(1);
        Assert.Equal("Music/TreeMusic", Clip("MusicBackObject"));
        Assert.False(Find("Pos").activeSelf);
        // Standing at the tree turns on the Pos marker. Mouse0, the key in slot 5, then grows
        // Tree2 to a set position and scale.
        Place("Player001", 5.73f, 79);
        Do("wait 0.05");
        Assert.True(Find("Pos").activeSelf);
        Do("press Mouse0", "wait 0.05");
        Assert.Equal((new Vector3(5.73f, 0.8f, 80.58f), new Vector3(1.5f, 1.5f, 1.5f)), (Find("Tree2").transform.position, Find("Tree2").transform.localScale));
        // Victory must appear between 2.85 s and 3.05 s after the press.
        Assert.DoesNotContain("VictoryPanel", Do("wait 2.8", "look"));
        string victory = Do("wait 0.2", "look");
        Assert.Contains("InfoText \"完成:\"", victory);
        Assert.Contains("InfoValue \"任务2\"", victory);
    }

    [Fact]
    public void Victory_in_task_1_unlocks_Sword6_L_and_sure_marks_the_task_done_and_returns_to_the_village()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 1 });
        Talk(1);
        Script<BossShadow>().Die();
        Assert.Contains("InfoValue \"Sword6_L\"", Do("wait 3.1", "look"));
        Assert.True(JsonMgr.Instance.LoadData<BagData>("BagData").BagDataList.Single().Sword6_L_State);
        // Victory sets the time scale to 0. Sure restores it and saves task 1 as finished.
        Assert.Equal(0, Time.timeScale);
        Do("click ButtonSure", "wait 0.1");
        Assert.Equal(("ReceiveTask", 1f, 1, true), (Scene, Time.timeScale, Saved.CurrentTaskID, Saved.isFinshTask));
    }

    [Fact]
    public void The_dungeon_victory_gives_Sword7_L_exactly_when_it_says_so()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 2, isFinshTask = true });
        Talk(1);
        // Talking with task 2 finished moves the save to task 3 and the dungeon before the fight.
        Assert.Equal(("CarbonScene", 3, true), (Scene, Saved.CurrentTaskID, Saved.isFinshTask));
        Script<BossSpiderKing>().Die();
        Do("wait 3.1");
        string reward = Find("InfoValue").GetComponent<Text>().text;
        // The reward may be either label, and the bag's Sword7_L must match the label shown.
        Assert.Contains(reward, new[] { "Sword7_L", "无" });
        Assert.Equal(reward == "Sword7_L", JsonMgr.Instance.LoadData<BagData>("BagData").BagDataList.Single().Sword7_L_State);
        Do("click ButtonSure", "wait 0.1");
        Assert.Equal(("ReceiveTask", 3, true), (Scene, Saved.CurrentTaskID, Saved.isFinshTask));
    }

    [Theory]
    [InlineData(1, false, "FirstTaskScene", 1)]
    [InlineData(1, true, "FirstTaskScene", 2)]
    [InlineData(3, true, "CarbonScene", 3)]
    public void The_dialog_takes_each_task_to_its_scene(int task, bool finished, string scene, int taskAfter)
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = task, isFinshTask = finished });
        Talk(1);
        Assert.Equal((scene, taskAfter), (Scene, Saved.CurrentTaskID));
        // Only task 2 shows the tree marker, and only task 1 has the shadow boss.
        Assert.Equal(taskAfter == 2, All("TreeUIpos").Any());
        Assert.Equal(taskAfter == 1, All("BossShadow").Any());
    }
}
