/*
 * Plays the start menu through clicks, typing, sliders, toggles and key presses, and checks what
 * each button opens and what it saves. It covers new saves in PlayerData and BagData, refused UIDs
 * and the model turning on drag. It also covers the save list and its search, the music, sound and
 * key settings, the author panel and exit. Results come from the screen text that Do returns, from
 * labels and audio sources, and from the JSON and XML data the managers write.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1 to 6: the start menu and what it opens.
public class MenuTests : GameTest
{
    /// <summary>
    /// Reads the Text on a child of the named object, where these buttons and value fields keep
    /// their text.
    /// </summary>
    static string Label(string button) => Find(button).GetComponentInChildren<Text>().text;

    [Fact]
    public void Start_shows_the_menu_and_plays_music_0()
    {
        string screen = Do("look");
        foreach (string button in new[] { "BeginGameButton", "ContinueGameButton", "SettingGameButton", "ExitGameButton", "InfoButton" })
        {
            // The screen text lists each clickable object as its name followed by [button].
            Assert.Contains(button + " [button]", screen);
        }
        AudioSource music = Find("MusicBackObject").GetComponent<AudioSource>();
        // Music 0 is the looping begin music at volume 0.5, unmuted and playing.
        Assert.Equal(("Music/BeginMusic", 0.5f, false, true, true), (music.clip.name, music.volume, music.mute, music.loop, music.playing));
    }

    [Fact]
    public void Creating_a_save_stores_the_player_and_the_bag_and_enters_the_village()
    {
        Do("click BeginGameButton", "type InputUID 1001", "type InputName Hero", "click CreateSureButton");
        PlayerInfo saved = JsonMgr.Instance.LoadData<PlayerData>("PlayerData").PlayerDataList.Single();
        // A new save starts with 50 Hp, 100 Phy, 15 Atk and 2 Def, at task 0 and not finished.
        Assert.Equal((1001, "Hero", 50, 100, 15, 2, 0, false), (saved.UID, saved.PlayerName, saved.PlayerHp, saved.PlayerPhy,
            saved.PlayerAtk, saved.PlayerDef, saved.CurrentTaskID, saved.isFinshTask));
        BagInfo bag = JsonMgr.Instance.LoadData<BagData>("BagData").BagDataList.Single();
        // Only Sword3_L is unlocked in a new bag.
        Assert.Equal((1001, true, false, false), (bag.UID, bag.Sword3_L_State, bag.Sword6_L_State, bag.Sword7_L_State));
        Assert.Equal(1001, JsonPlayerGameDataMgr.IndexJsonUID);
        Assert.Equal("ReceiveTask", Scene);
    }

    [Fact]
    public void Creating_refuses_a_used_or_missing_UID_keeps_the_default_name_and_cancels_to_the_menu()
    {
        Saves(new PlayerInfo { UID = 7, PlayerName = "Ann" });
        // UID 7 is already used, so this attempt must bring up the tip, and so must the following
        // attempt with an empty UID.
        Do("click BeginGameButton", "type InputUID 7", "type InputName Bob", "click CreateSureButton");
        Assert.Contains("TipsPanel", Do("look"));
        Do("click TipsSureButton", "type InputUID", "click CreateSureButton");
        Assert.Contains("TipsPanel", Do("look"));
        Do("click TipsSureButton");
        string screen = Do("look");
        Assert.DoesNotContain("TipsPanel", screen);
        Assert.Contains("CreateGamePanel", screen);
        // Neither refused attempt adds a save, and closing the tip leaves the create panel open.
        Assert.Equal(new[] { 7 }, JsonMgr.Instance.LoadData<PlayerData>("PlayerData").PlayerDataList.Select(p => p.UID));

        Do("click CreateCancelButton");
        Assert.DoesNotContain("CreateGamePanel", screen = Do("look"));
        Assert.Contains("BeginPanel", screen);

        Do("click BeginGameButton", "type InputUID 8", "type InputName", "click CreateSureButton");
        // An empty name stores the default name given here.
        Assert.Equal("默认玩家", JsonMgr.Instance.LoadData<PlayerData>("PlayerData").PlayerDataList.Last().PlayerName);
    }

    [Fact]
    public void Dragging_a_model_turns_it_and_letting_go_turns_it_back()
    {
        Saves(new PlayerInfo { UID = 1 });
        foreach (var (open, stand) in new[] { ("BeginGameButton", "PlayerTrans"), ("ContinueGameButton", "FilePlayerPos") })
        {
            // Holding Mouse0 while moving the X axis turns the model half round within 0.15 s.
            // After a further 0.2 s it is back at 0 degrees.
            Do("click " + open, "click 1", "press Mouse0 20", "axis Mouse X 1 9", "wait 0.15");
            Assert.Equal(180, Find(stand).transform.eulerAngles.y, 1);
            Do("wait 0.2");
            Assert.Equal(0, Find(stand).transform.eulerAngles.y, 1);
            // Both panels close through a button of the same name.
            Do("click CreateCancelButton");
        }
    }

    [Fact]
    public void Continuing_lists_the_saves_finds_one_by_UID_shows_it_and_plays_it()
    {
        Saves(new PlayerInfo { UID = 1, PlayerName = "Ann" }, new PlayerInfo { UID = 2, PlayerName = "Bob", PlayerHp = 80 });
        Do("click ContinueGameButton", "click SerchExitButton");
        Assert.Contains("BeginPanel", Do("look"));

        string list = Do("click ContinueGameButton", "look");
        // Without a search, the saves keep their stored order, with Ann before Bob.
        Assert.True(list.IndexOf("\"Ann\"") < list.IndexOf("\"Bob\""));
        Do("click Bob");
        Assert.Equal(("80", "100", "15", "2", "未完成", "未完成"), (Label("HpValue"), Label("PhyValue"), Label("AtkValue"),
            Label("DefValue"), Label("Task1Value"), Label("Task2Value")));
        // Choosing a save puts the player model under FilePlayerPos and makes that save the
        // current UID.
        Assert.Equal("Player001", Find("FilePlayerPos").transform.GetChild(0).name);
        Assert.Equal(2, JsonPlayerGameDataMgr.IndexJsonUID);

        list = Do("type SerchFilesInputField 2", "look");
        // Typing 2 moves the matching save above the others.
        Assert.True(list.IndexOf("\"Bob\"") < list.IndexOf("\"Ann\""));
        Do("click SerchSureButton", "wait 0.1");
        Assert.Equal(("ReceiveTask", "Bob"), (Scene, Player.PlayerName));
    }

    [Fact]
    public void Settings_set_music_sound_and_keys_and_save_them()
    {
        Do("click SettingGameButton", "set MusicSlider 0.2", "set MusicToggle false", "set SoundSlider 0.3", "set SoundToggle false");
        AudioSource music = Find("MusicBackObject").GetComponent<AudioSource>();
        // Switching the toggle off mutes the source. The saved data records isPlay false together
        // with the slider volume for every entry.
        Assert.Equal((0.2f, true), (music.volume, music.mute));
        Assert.True(Find("MusicSoundObject").GetComponent<AudioSource>().mute);
        var back = (MusicBackData)XmlDataMgr.Instance.LoadData(typeof(MusicBackData), "MusicBackData");
        Assert.All(back.MusicBackDataList, m => Assert.Equal((0.2f, false), (m.volume, m.isPlay)));
        var sound = (MusicSoundData)XmlDataMgr.Instance.LoadData(typeof(MusicSoundData), "MusicSoundData");
        Assert.All(sound.MusicSoundDataList, s => Assert.Equal((0.3f, false), (s.volume, s.isPlay)));

        Do("click OperationButton");
        // Labels show key names in capitals, while the XML keeps the KeyCode names as written.
        Assert.Equal(("Q", "SPACE", "MOUSE1"), (Label("Skill1Key"), Label("JumpKey"), Label("PhyAtkKey")));
        // Binding Jump to Mouse1, which PhyAtk held, swaps the two keys, so PhyAtk takes Jump's
        // old Space.
        Do("click Skill1Key", "press K", "wait 0.05", "click JumpKey", "press Mouse1", "wait 0.05");
        Assert.Equal(("K", "MOUSE1", "SPACE"), (Label("Skill1Key"), Label("JumpKey"), Label("PhyAtkKey")));
        var keys = (OperationKeyCodeData)XmlDataMgr.Instance.LoadData(typeof(OperationKeyCodeData), "OperationKeyCodeData");
        // Slots 9, 4 and 7 hold Skill1, Jump and PhyAtk.
        Assert.Equal(("K", "Mouse1", "Space"), (keys.KeyCodeList[9].KeyName, keys.KeyCodeList[4].KeyName, keys.KeyCodeList[7].KeyName));

        Do("click SaveExitButton");
        Assert.Contains("BeginPanel", Do("look"));
    }

    [Fact]
    public void Author_info_opens_over_the_menu_and_fades_out_when_closed()
    {
        string screen = Do("click InfoButton", "wait 0.2", "look");
        Assert.Contains("BeginPanel", screen);
        Assert.Contains("AuthorInfoPanel", screen);
        Do("click buttonSure");
        // Sure starts a fade, so the panel is still there at once and gone after 0.2 s.
        Assert.Contains("AuthorInfoPanel", Do("look"));
        Do("wait 0.2");
        Assert.Empty(All("AuthorInfoPanel"));
    }

    [Fact]
    public void Exit_asks_first_cancel_closes_the_question_and_sure_ends_the_game()
    {
        Do("click ExitGameButton", "click ExitCancelButton");
        Assert.DoesNotContain("ExitGamePanel", Do("look"));
        // Cancel only closes the question; only Sure makes the output report that the game quit.
        Assert.False(PlayerLoop.QuitRequested);
        Assert.Contains("the game quit", Do("click ExitGameButton", "click ExitSureButton"));
    }
}
