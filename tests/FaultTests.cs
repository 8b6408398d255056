using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Faults that gave wrong results (issues 5, 8 and 11).
public class FaultTests : GameTest
{
    static string Label(string name) => Find(name).GetComponent<Text>().text;

    [Fact]
    public void A_save_moved_to_the_top_by_a_search_shows_its_own_data_and_the_other_save_its_own()
    {
        Saves(new PlayerInfo { UID = 1, PlayerName = "Ann" }, new PlayerInfo { UID = 2, PlayerName = "Bob", PlayerHp = 80, CurrentTaskID = 3, isFinshTask = true });
        Do("click ContinueGameButton", "type SerchFilesInputField 2", "click Bob");
        Assert.Equal(("80", "完成", "完成"), (Label("HpValue"), Label("Task1Value"), Label("Task2Value")));
        Do("click Ann");
        Assert.Equal(("50", "未完成", "未完成"), (Label("HpValue"), Label("Task1Value"), Label("Task2Value")));
    }

    [Fact]
    public void Only_the_boss_own_death_opens_the_victory_panel()
    {
        Play(new PlayerInfo { UID = 1, CurrentTaskID = 1 });
        Talk(1);
        Place("Player001", -19, 217);
        Do("send BossShadow BossShadowSkill2Event", "wait 1");
        Assert.True(Player.Hp < 50);
        Assert.DoesNotContain("VictoryPanel", Do("look"));
        Assert.False(JsonMgr.Instance.LoadData<BagData>("BagData").BagDataList[0].Sword6_L_State);
        Script<BossShadow>().Die();
        Assert.Contains("VictoryPanel", Do("wait 3.1", "look"));
    }

    [Fact]
    public void A_key_rebound_in_the_settings_is_the_key_played_with_in_the_same_run()
    {
        Do("click SettingGameButton", "click OperationButton", "click Skill1Key", "press K", "wait 0.05", "click SaveExitButton",
            "click BeginGameButton", "type InputUID 5", "type InputName Bo", "click CreateSureButton", "wait 0.5", "press Q", "wait 0.05");
        var parameters = Find("Player001").GetComponent<Animator>().parameters;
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
        Assert.Equal(30 - (25 - 2), bumble.Hp);
    }
}
