/*
 * Fills the labels once in Init from the TestPlayer on the object tagged Player, so the stats are
 * a snapshot from that moment and do not update. Close resumes time and hides the cursor, which
 * undoes the pause set when PlayerMainPanel opened this panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家信息UI界面
/// </summary>
public class PlayerInfoPanel : BasePanel
{
    //玩家根据对象,获取脚本
    public Text HpValue;
    public Text AtkValue;
    public Text DefValue;
    public Text PhyValue;
    public Text PlayerName;
    public Button CloseButton;

    //玩家技能名
    public Text Skill1NameValue;
    public Text Skill2NameValue;
    public Text FianlSkillNameValue;

    private TestPlayer Player;
    private GameObject PlayerObj;
    
    public override void Init()
    {
        PlayerObj = GameObject.FindGameObjectWithTag("Player");
        Player = PlayerObj.GetComponent<TestPlayer>();
        //基础属性
        HpValue.text = Player.Hp.ToString();
        PhyValue.text = Player.Phy.ToString();
        AtkValue.text = Player.Atk.ToString();
        DefValue.text = Player.Def.ToString();
        PlayerName.text = Player.PlayerName;
        // LoadKeyCode fills keyCodeslist before it is read. Positions 9 to 11 are the keys
        // PlayerMainPanel watches for skills 1 to 3, so each label shows the key for that skill.
        XMLGameDataMgr.Instance.LoadKeyCode();
        Skill1NameValue.text = XMLGameDataMgr.Instance.keyCodeslist[9].ToString();
        Skill2NameValue.text = XMLGameDataMgr.Instance.keyCodeslist[10].ToString();
        FianlSkillNameValue.text = XMLGameDataMgr.Instance.keyCodeslist[11].ToString();
        CloseButton.onClick.AddListener(()=>
        {
            UIManager.Instance.HidePanel<PlayerInfoPanel>(false);
            Time.timeScale = 1;
            Cursor.visible = false;
        });
    }

}
