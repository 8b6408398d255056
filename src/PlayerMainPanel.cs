/*
 * Runs the in-game HUD. Init reads the skill key names, the starting Hp and Phy, and the save's
 * name. Each frame, Update re-finds the tagged player, copies its Hp and Phy, updates the boss
 * bar, restarts and drains the skill cooldown masks, opens pause panels on their keys, and redraws
 * the Hp and Phy bars. The key labels come from operationKeyCodeData.KeyCodeList, while presses
 * are read from keyCodeslist at the same positions.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家在游戏场景的信息,包括血量,技能等
/// </summary>
public class PlayerMainPanel : BasePanel
{
    //技能CD图片
    public Image Skill1IamgeMask;
    public Image Skill2IamgeMask;
    public Image Skill3IamgeMask;
    //玩家昵称
    public Text PlayerName;
    //血量,能量
    public Image ImageHp;
    public Image ImagePhy;
    //BOSS血量
    public Transform BossHpPos;
    private GameObject BossObj;
    public Image BossHp;
    private int Hp;
    private int InitHp;
    private int Phy;
    private int InitPhy;
    //按键技能
    public Text Skill1Text;
    public Text Skill2Text;
    public Text Skill3Text;
    

    private TestPlayer Player;
    private GameObject PlayerObj;

    public override void Init() 
    {
        XMLGameDataMgr.Instance.LoadKeyCode();
        // The key name is appended, so the label's prefab text stays in front of it.
        Skill1Text.text += XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[9].KeyName;
        Skill2Text.text += XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[10].KeyName;
        Skill3Text.text += XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[11].KeyName;
        PlayerObj = GameObject.FindGameObjectWithTag("Player");
        Player = PlayerObj.GetComponent<TestPlayer>();
        //初始化玩家数值
        InitHp = Player.InitHp;
        InitPhy = Player.InitPhy;
        Hp = Player.InitHp;
        Phy = Player.InitPhy;
        PlayerInfo playerInfo = JsonPlayerGameDataMgr.Instance.GetNowPlayer(JsonPlayerGameDataMgr.IndexJsonUID);
        PlayerName.text = playerInfo.PlayerName;
    }

    void Update()
    {
        // The player is looked up again every frame instead of being kept from Init.
        PlayerObj = GameObject.FindGameObjectWithTag("Player");
        Player = PlayerObj.GetComponent<TestPlayer>();
        Hp = Player.Hp;
        Phy = Player.Phy;
        //BossHp状态
        BossToPlayer();
        print("PlayerMainPanel"+ Phy);
        //技能按下状态
        SkillEvent();
        //技能状态
        if (Skill1IamgeMask.fillAmount > 0)
        {
            // SkillEvent sets each mask to 1, and it loses Time.deltaTime per frame, so it empties
            // after about one second of game time. At 60 frames a second it drops by about 0.017
            // per frame. While time scale is 0, deltaTime is 0, so the masks stop while a pause
            // panel is open.
            Skill1IamgeMask.fillAmount -= Time.deltaTime;
        }
        else
        {
            Skill1IamgeMask.fillAmount = 0;
        }
        if (Skill2IamgeMask.fillAmount > 0)
        {
            Skill2IamgeMask.fillAmount -= Time.deltaTime;
        }
        else
        {
            Skill2IamgeMask.fillAmount = 0f;
        }
        if (Skill3IamgeMask.fillAmount > 0)
        {
            Skill3IamgeMask.fillAmount -= Time.deltaTime;
        }
        else
        {
            Skill3IamgeMask.fillAmount = 0f;
        }

        ButtonEvent();
        HpAndPhyEvent();
    }
    //技能按键事件
    public void SkillEvent()
    {
        //技能栏按键,玩家属性界面按键
        //改键后技能ICon快捷键应改
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[9]))
        {
            Skill1IamgeMask.fillAmount = 1;
        }
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[10]))
        {
            Skill2IamgeMask.fillAmount = 1;
        }
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[11]))
        {
            Skill3IamgeMask.fillAmount = 1;
        }
    }
    //按键按下界面展示
    public void ButtonEvent()
    {
        // Keys 13, 12 and 14 open the info, bag and exit panels. Each one pauses time and shows
        // the cursor, and the buttons on the info and exit panels undo both.
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[13]))
        {
            Cursor.visible = true;
            Time.timeScale = 0;
            UIManager.Instance.ShowPanel<PlayerInfoPanel>(false);
        }
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[12]))
        {
            //背包面板
            Cursor.visible = true;
            Time.timeScale = 0;
            UIManager.Instance.ShowPanel<BagPanel>(false);
        }
        if (Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[14]))
        {
            //退出界面,返回主页面
            Cursor.visible = true;
            Time.timeScale = 0;
            UIManager.Instance.ShowPanel<ExitPanel>(false);
        }
    }

    /// <summary>
    /// When a current value goes above the stored maximum, the maximum rises to meet it and the bar
    /// shows full. For example, with InitHp 100, an Hp of 50 fills 0.5, while an Hp of 120 sets
    /// InitHp to 120 and fills 1.
    /// </summary>
    public void HpAndPhyEvent()
    {

        //血量栏和线条栏
        if (InitHp >= Hp)
        {
            ImageHp.fillAmount = (float)Hp / (float)InitHp;
        }
        else
        {
            InitHp = Hp;
            ImageHp.fillAmount = 1;
        }
        if (InitPhy >= Phy)
        {
            ImagePhy.fillAmount = (float)Phy / (float)InitPhy;
        }
        else
        {
            InitPhy = Phy;
            ImagePhy.fillAmount = 1;
        }
    }


    /// <summary>
    /// BossShadow is checked first, so BossSpiderKing's bar is used only when no BossShadow exists.
    /// The bar appears within 30 or 20 units, then stays shown while that boss exists, even farther
    /// away. It is hidden only when neither tag is found.
    /// </summary>
    public void BossToPlayer()
    {
        //进入Boss界面,某些场景是动态加载.
        if(GameObject.FindGameObjectWithTag("BossShadow")!= null)
        {
            BossObj = GameObject.FindGameObjectWithTag("BossShadow");
            BossShadow bossShadow = BossObj.GetComponent<BossShadow>();
            //展示血量
            if (bossShadow.DistanceToPlayer <= 30)
            {
                BossHpPos.gameObject.SetActive(true);
                // The fill is the boss's share of its starting Hp, so 300 of 1000 gives 0.3.
                BossHp.fillAmount = (float)bossShadow.Hp / (float)bossShadow.InitHp;
            }
        }
        else if(GameObject.FindGameObjectWithTag("BossSpiderKing")!= null)
        {
            BossObj = GameObject.FindGameObjectWithTag("BossSpiderKing");
            BossSpiderKing bossSpiderKing = BossObj.GetComponent<BossSpiderKing>();
            if(bossSpiderKing.DistanceToPlayer<=20)
            {
                //Boss界面展示
                BossHpPos.gameObject.SetActive(true);
                BossHp.fillAmount = (float)bossSpiderKing.Hp / (float)bossSpiderKing.InitHp;
            }
        }
        else
        {
            BossHpPos.gameObject.SetActive(false);
        }
    }
}
