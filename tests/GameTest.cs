using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does, in a save folder of its own, and drives it with the
// host's commands.
public abstract class GameTest : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();
    readonly Shell shell;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        Console.SetError(TextWriter.Null);
        shell = new Shell(output);
        shell.Load();
        FreshGame();
        shell.RunFrames(1);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Directory.Delete(folder, true);
    }

    // The game's singletons and statics as a new start of the program has them.
    static void FreshGame()
    {
        foreach (FieldInfo f in typeof(Main).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            .Where(f => f.FieldType == f.DeclaringType && !typeof(Component).IsAssignableFrom(f.FieldType)))
        {
            f.SetValue(null, Activator.CreateInstance(f.FieldType, true));
        }
        XMLGameDataMgr.MusicIndex = 0;
        XMLGameDataMgr.MusicSoundIndex = 4;
        JsonPlayerGameDataMgr.IndexJsonUID = 0;
        TestPlayer.SpeedScale = 1;
        SettingGamePanel.ButtonIndex = 0;
    }

    // Runs the commands and gives what the host printed.
    protected string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            shell.Execute(command);
        }
        return output.ToString();
    }

    protected static GameObject[] All(string name) => PlayerLoop.objects.Where(g => g.name == name || g.name.EndsWith("/" + name)).ToArray();
    protected static GameObject Find(string name) => All(name).First();
    protected static T Script<T>() => PlayerLoop.objects.Select(g => g.GetComponent<T>()).First(c => c != null);
    protected static TestPlayer Player => Script<TestPlayer>();
    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    // Saves on disk, as a player who had made them earlier would have them.
    protected static void Saves(params PlayerInfo[] players)
    {
        var data = new PlayerData();
        var bags = new BagData();
        foreach (PlayerInfo p in players)
        {
            data.PlayerDataList.Add(p);
            bags.BagDataList.Add(new BagInfo { UID = p.UID });
        }
        JsonMgr.Instance.SaveData(data, "PlayerData");
        JsonMgr.Instance.SaveData(bags, "BagData");
        JsonPlayerGameDataMgr.Instance.LoadPlayerData();
    }

    // Continues the save with this UID from the menu: the game is then in ReceiveTask.
    protected void Play(PlayerInfo save)
    {
        Saves(save);
        Do("click ContinueGameButton", "click " + save.UID, "click SerchSureButton", "wait 0.1");
    }

    // Opens the NPC's dialog and clicks sure as often as given.
    protected void Talk(int sures)
    {
        Do("press A 150", "wait 2.5", "press Mouse0", "wait 0.05");
        for (int i = 0; i < sures; i++)
        {
            Do("click buttonSure");
        }
        Do("wait 0.1");
    }

    protected static void Place(string name, float x, float z) => Find(name).transform.position = new Vector3(x, 0, z);
}
