/*
 * Shows the in-scene main panel and chooses background music from the active scene and the current
 * save's task state. It sets the static MusicIndex before each loadMusicBackData call, and Update
 * switches to index 5 when a BossShadow comes within 30 units.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// 游戏场景加载主页面
/// </summary>
public class MainUI : MonoBehaviour
{
    void Start()
    {
        //加载主场景UI界面
        UIManager.Instance.ShowPanel<PlayerMainPanel>(false);
        // In ReceiveTask, index 2 plays once the task ID is at least ActiveTree and finished, and
        // index 1 plays otherwise. In FirstTaskScene, an unfinished CleanTree task plays 3 and an
        // unfinished ActiveTree task plays 4.
        PlayerInfo Info = JsonPlayerGameDataMgr.Instance.GetNowPlayer(JsonPlayerGameDataMgr.IndexJsonUID);
        //开始界面和2P界面bgm
        if (Info.CurrentTaskID >= (int)TaskName.ActiveTree && Info.isFinshTask==true)
        {
            if(SceneManager.GetActiveScene().name== "ReceiveTask")
            {
                XMLGameDataMgr.MusicIndex = 2;
                XMLGameDataMgr.Instance.loadMusicBackData();
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == "ReceiveTask")
            {
                XMLGameDataMgr.MusicIndex = 1;
                XMLGameDataMgr.Instance.loadMusicBackData();
            }
        }
        //FirstTaskScene场景bgm
        if(Info.CurrentTaskID == (int)TaskName.CleanTree && Info.isFinshTask == false )
        {
            if(SceneManager.GetActiveScene().name=="FirstTaskScene")
            {
                XMLGameDataMgr.MusicIndex = 3;
                XMLGameDataMgr.Instance.loadMusicBackData();
            }
        }
        else if (Info.CurrentTaskID == (int)TaskName.ActiveTree && Info.isFinshTask == false)
        {
            if (SceneManager.GetActiveScene().name == "FirstTaskScene")
            {
                XMLGameDataMgr.MusicIndex = 4;
                XMLGameDataMgr.Instance.loadMusicBackData();
            }
        }
        //CarbonScene场景bgm
        if(SceneManager.GetActiveScene().name == "CarbonScene")
        {
            // CarbonScene always gets index 5, whatever the task state.
            XMLGameDataMgr.MusicIndex = 5;
            XMLGameDataMgr.Instance.loadMusicBackData();
        }
    }

    private GameObject BossObj;
    void Update()
    {
        //场景切换中的Boss音乐播放
        if(GameObject.FindGameObjectWithTag("BossShadow")!= null)
        {
            BossObj = GameObject.FindGameObjectWithTag("BossShadow");
            // Checking that MusicIndex is not already 5 makes the load run once on entering range,
            // not every frame.
            if(BossObj.GetComponent<BossShadow>().DistanceToPlayer<=30 && XMLGameDataMgr.MusicIndex!= 5)
            {
                XMLGameDataMgr.MusicIndex = 5;
                XMLGameDataMgr.Instance.loadMusicBackData();
            }
        }
    }
}
