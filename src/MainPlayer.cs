/*
 * Sets up the player and the enemies for the active scene. Start loads the current player's saved
 * record, takes the character model from Pool, gives it the Player layer, tag and a TestPlayer
 * component with the saved stats, and swaps the skybox once the tree task is reached and finished.
 * It then branches on scene name and task state to place the player and spawn monsters, some on
 * patrol routes. In ReceiveTask, Update waits until the six monsters it tracks are all inactive
 * and, three seconds later, takes six monsters of the same kinds from Pool again.
 */
using UnityEngine;
/// <summary>
/// 主角类
/// </summary>
public class MainPlayer : MonoBehaviour
{
    /// <summary>
    /// 新的天空盒子
    /// </summary>
    public Material newSkyBox;
    GameObject obj;
    /// <summary>
    /// Monster slots: the ReceiveTask branch fills mosterobj through mosterobj6, which Update
    /// checks, while the FirstTaskScene branch also uses mosterobj7.
    /// </summary>
    GameObject mosterobj;
    GameObject mosterobj2;
    GameObject mosterobj3;
    GameObject mosterobj4;
    GameObject mosterobj5;
    GameObject mosterobj6;
    GameObject mosterobj7;
    GameObject BossObj;
    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    private PlayerInfo Info;
    private void Start()
    {
        // The record is chosen by the static IndexJsonUID, so that index must already be set when
        // this Start runs.
        Info = JsonPlayerGameDataMgr.Instance.GetNowPlayer(JsonPlayerGameDataMgr.IndexJsonUID);
        Debug.Log(JsonPlayerGameDataMgr.IndexJsonUID);
        //根据玩家选择实例化角色
        obj = Pool.Instance.GetObj(Info.PlayerResourceName);
        //修改层和标签
        obj.layer = LayerMask.NameToLayer("Player");
        // The Player tag set here and the Player layer set just before are what the camera looks
        // up, what MosterTest compares against and what the NPC and spider overlap checks filter
        // on.
        obj.tag = "Player";
        //添加组件属性
        TestPlayer testPlayer = obj.AddComponent<TestPlayer>();
        // Chained assignment: starting and current health both get the saved value, and Phy is
        // handled the same way below.
        testPlayer.InitHp = testPlayer.Hp = Info.PlayerHp;
        testPlayer.Atk = Info.PlayerAtk;
        testPlayer.Def = Info.PlayerDef;
        testPlayer.InitPhy = testPlayer.Phy = Info.PlayerPhy;
        testPlayer.PlayerName = Info.PlayerName;

        //修改场景
        if (Info.CurrentTaskID >= (int)TaskName.ActiveTree && Info.isFinshTask)
        {
            RenderSettings.skybox = newSkyBox;
            RenderSettings.ambientLight = new Color32(163, 181, 181, 255);
        }
        //如果是接受任务场景可以直接初始化位置
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "ReceiveTask")
        {
            obj.transform.position = new Vector3(0, 0, 0);
            obj.transform.rotation = Quaternion.Euler(0, 0, 0);
            //初始化敌人
            MosterInfo eggletinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Egglet);
            mosterobj = Pool.Instance.GetObj(eggletinfo.ResourcesName);
            mosterobj.AddComponent<EggletMoster>();
            mosterobj.gameObject.transform.position = new Vector3(0, 0, 3);
            mosterobj.gameObject.transform.rotation = Quaternion.Euler(0, 90, 0);
            MosterInfo batinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bat);
            mosterobj4 = Pool.Instance.GetObj(batinfo.ResourcesName);
            mosterobj4.AddComponent<BatMoster>();
            mosterobj4.gameObject.transform.position = new Vector3(20, 0, 0);
            mosterobj4.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);

            MosterInfo phantominfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Phantom);
            mosterobj5 = Pool.Instance.GetObj(phantominfo.ResourcesName);
            mosterobj5.AddComponent<PhantomMoster>();
            mosterobj5.gameObject.transform.position = new Vector3(50, 0, 100);
            mosterobj5.gameObject.transform.rotation = Quaternion.Euler(0, 150, 0);

            MosterInfo batinfo2 = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bat);
            mosterobj2 = Pool.Instance.GetObj(batinfo2.ResourcesName);
            // isPatrol and the route points are filled in right after AddComponent, before the
            // monster's first Update.
            BatMoster batMoster = mosterobj2.AddComponent<BatMoster>();
            batMoster.isPatrol = true;
            batMoster.AddVector3(new Vector3(34, 0, 12));
            batMoster.AddVector3(new Vector3(44, 0, 12));
            mosterobj2.gameObject.transform.position = new Vector3(34, 0, 12);
            mosterobj2.gameObject.transform.rotation = Quaternion.Euler(0, 90, 0);

            MosterInfo bumbleinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bumble);
            mosterobj3 = Pool.Instance.GetObj(bumbleinfo.ResourcesName);
            BumbleMoster bumbleMoster = mosterobj3.AddComponent<BumbleMoster>();
            bumbleMoster.isPatrol = true;
            bumbleMoster.AddVector3(new Vector3(0, 0, 62));
            bumbleMoster.AddVector3(new Vector3(15, 0, 20));
            bumbleMoster.AddVector3(new Vector3(30, 0, 40));
            mosterobj3.gameObject.transform.position = new Vector3(0, 0, 62);
            mosterobj3.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
            MosterInfo spiderinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Spider);
            mosterobj6 = Pool.Instance.GetObj(spiderinfo.ResourcesName);
            mosterobj6.AddComponent<SpiderMoster>();
            // GetComponent returns the SpiderMoster just added. AddComponent on this active object
            // runs its OnEnable at once, while isPatrol is still false, so it starts Stunned and
            // RangeTest switches it to Police on its first Update.
            SpiderMoster spiderMoster = mosterobj6.GetComponent<SpiderMoster>();
            spiderMoster.isPatrol = true;
            spiderMoster.AddVector3(new Vector3(6, 0, 100));
            spiderMoster.AddVector3(new Vector3(-16, 0, 120));
            // Spawning on the first route point means the first patrol step finds index 0 within
            // 0.6 units and heads for the next point; Start, run before that Update, records this
            // spot as home.
            mosterobj6.gameObject.transform.position = new Vector3(6, 0, 100);
            mosterobj6.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        // Scene checks use exact scene names. This branch runs only while CleanTree is the
        // current, unfinished task; after that the scene loads without these monsters.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FirstTaskScene" && Info.CurrentTaskID == (int)TaskName.CleanTree && !Info.isFinshTask)
        {
            // Same starting spot, (15, 0, 10), as in the ActiveTree branch below.
            obj.transform.position = new Vector3(15, 0, 10);
            obj.transform.rotation = Quaternion.Euler(0, 0, 0);

            //初始化敌人
            //实例化第一场景中的敌人
            MosterInfo batinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bat);
            mosterobj = Pool.Instance.GetObj(batinfo.ResourcesName);
            mosterobj.AddComponent<BatMoster>();
            //怪物位置
            mosterobj.gameObject.transform.position = new Vector3(7, 0, 14);
            mosterobj.gameObject.transform.rotation = Quaternion.Euler(0, 90, 0);

            MosterInfo spiderinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Spider);
            mosterobj4 = Pool.Instance.GetObj(spiderinfo.ResourcesName);
            mosterobj4.AddComponent<SpiderMoster>();
            mosterobj4.gameObject.transform.position = new Vector3(-5, 0, 23);
            mosterobj4.gameObject.transform.rotation = Quaternion.Euler(0, -45, 0);

            MosterInfo phantominfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Phantom);
            mosterobj5 = Pool.Instance.GetObj(phantominfo.ResourcesName);
            mosterobj5.AddComponent<PhantomMoster>();
            mosterobj5.gameObject.transform.position = new Vector3(50, 0, 139);
            mosterobj5.gameObject.transform.rotation = Quaternion.Euler(0, 90, 0);
            MosterInfo bumbleinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bumble);
            mosterobj2 = Pool.Instance.GetObj(bumbleinfo.ResourcesName);
            BumbleMoster bumbleMoster = mosterobj2.AddComponent<BumbleMoster>();
            bumbleMoster.isPatrol = true;
            bumbleMoster.AddVector3(new Vector3(-16, 0, 38));
            bumbleMoster.AddVector3(new Vector3(-23, 0, 51));
            bumbleMoster.AddVector3(new Vector3(-14, 0, 46));
            mosterobj2.gameObject.transform.position = new Vector3(-16, 0, 38);
            mosterobj2.gameObject.transform.rotation = Quaternion.Euler(0, -45, 0);
            MosterInfo spiderinfo2 = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Spider);
            mosterobj3 = Pool.Instance.GetObj(spiderinfo2.ResourcesName);
            mosterobj3.AddComponent<SpiderMoster>();
            SpiderMoster spiderMoster = mosterobj3.GetComponent<SpiderMoster>();
            spiderMoster.isPatrol = true;
            spiderMoster.AddVector3(new Vector3(-5, 0, 69));
            spiderMoster.AddVector3(new Vector3(15, 0, 72));
            mosterobj3.gameObject.transform.position = new Vector3(-5, 0, 69);
            mosterobj3.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

            //小蜘蛛四处巡逻 添加蜘蛛获得Inof信息
            MosterInfo spiderinfo3 = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Spider);
            mosterobj6 = Pool.Instance.GetObj(spiderinfo3.ResourcesName);
            mosterobj6.AddComponent<SpiderMoster>();
            SpiderMoster spiderMoster2 = mosterobj6.GetComponent<SpiderMoster>();
            spiderMoster2.isPatrol = true;
            spiderMoster2.AddVector3(new Vector3(25, 0, 85));
            spiderMoster2.AddVector3(new Vector3(36, 0, 90));
            spiderMoster2.AddVector3(new Vector3(40, 0, 105));
            mosterobj6.gameObject.transform.position = new Vector3(25, 0, 85);
            mosterobj6.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

            //幻影处巡逻
            MosterInfo phantominfo3 = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Phantom);
            mosterobj7 = Pool.Instance.GetObj(phantominfo3.ResourcesName);
            //怪物添加巡逻模式
            PhantomMoster phantomMoster = mosterobj7.AddComponent<PhantomMoster>();
            phantomMoster.isPatrol = true;
            //添加巡逻点
            phantomMoster.AddVector3(new Vector3(36, 0, 152));
            phantomMoster.AddVector3(new Vector3(28, 0, 165));
            mosterobj7.gameObject.transform.position = new Vector3(36, 0, 152);
            mosterobj7.gameObject.transform.rotation = Quaternion.Euler(0, 90, 0);

            // The boss is placed farthest along z, at (-19, 0, 220).
            MosterInfo bossinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Boss);
            BossObj = Pool.Instance.GetObj(bossinfo.ResourcesName);
            BossObj.AddComponent<BossShadow>();
            BossObj.gameObject.transform.position = new Vector3(-19, 0, 220);
            BossObj.gameObject.transform.rotation = Quaternion.Euler(0, 120, 0);
        }
        // While ActiveTree is the unfinished task only the player and the tree prompt are set up;
        // no monsters spawn.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FirstTaskScene" && Info.CurrentTaskID == (int)TaskName.ActiveTree && !Info.isFinshTask)
        {
            obj.transform.position = new Vector3(15, 0, 10);
            obj.transform.rotation = Quaternion.Euler(0, 0, 0);
            //激活电击树的Victory界面
            GameObject go= Pool.Instance.GetObj("UI/TreeUIpos");
            // The prompt from Pool goes next to the spot where TreeUIpos later places the grown
            // tree.
            go.transform.position = new Vector3(5.73f, 0.9f, 80.58f);
        }
        // CarbonScene spawns only the spider king boss, whatever the task state.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CarbonScene")
        {
            obj.transform.position = new Vector3(0, 0, 0);
            obj.transform.rotation = Quaternion.Euler(0, 0, 0);

            //初始化boss.
            MosterInfo spiderinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.BossSpider);
            BossObj = Pool.Instance.GetObj(spiderinfo.ResourcesName);
            BossObj.AddComponent<BossSpiderKing>();
            BossObj.gameObject.transform.position = new Vector3(12, 0, 13);
            BossObj.gameObject.transform.rotation = Quaternion.Euler(0, 225, 0);
        }
        Debug.Log(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
    
    /// <summary>
    /// Respawn countdown in seconds, used only by Update in ReceiveTask and reset to 3 after each
    /// wave.
    /// </summary>
    private float time = 3;

    private void Update()
    {
        // Update acts only in ReceiveTask, whose branch in Start always fills the six fields
        // checked below.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "ReceiveTask")
        {
            // The countdown runs only while every one of the six is inactive; while any is active
            // it pauses at its current value without resetting.
            if (!mosterobj.activeSelf && !mosterobj2.activeSelf && !mosterobj3.activeSelf && !mosterobj4.activeSelf && !mosterobj5.activeSelf && !mosterobj6.activeSelf)
            {
                time -= Time.deltaTime;

                // At 60 frames per second the timer loses about 0.0167 each frame, so the wave
                // comes roughly 180 frames after the last monster goes inactive.
                if (time <= 0)
                {
                    MosterInfo eggletinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Egglet);
                    // Objects returned to Pool under these names come back with the components
                    // they already carry; nothing is added, positioned or given a route here.
                    mosterobj = Pool.Instance.GetObj(eggletinfo.ResourcesName);

                    //怪物重生
                    MosterInfo batinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bat);
                    // The slot-to-kind mapping matches Start even though the call order differs:
                    // mosterobj2 and mosterobj4 are both Bats.
                    mosterobj2 = Pool.Instance.GetObj(batinfo.ResourcesName);

                    MosterInfo bumbleinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bumble);
                    mosterobj3 = Pool.Instance.GetObj(bumbleinfo.ResourcesName);
                    MosterInfo batinfo2 = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Bat);
                    mosterobj4 = Pool.Instance.GetObj(batinfo2.ResourcesName);

                    MosterInfo phantominfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Phantom);
                    mosterobj5 = Pool.Instance.GetObj(phantominfo.ResourcesName);

                    MosterInfo spiderinfo = JsonPlayerGameDataMgr.Instance.GetNowMosterInfo((int)MosterName.Spider);
                    mosterobj6 = Pool.Instance.GetObj(spiderinfo.ResourcesName);
                    // Reset so the next wave again waits three seconds.
                    time = 3;
                }
            }
        }
    }
}
