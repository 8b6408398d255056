/*
 * Shows one save's UID and name. On click it stores the shown UID as the static IndexJsonUID,
 * which other panels read to find the current save.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 选择进入游戏界面
/// </summary>
public class JsonUIDButton : MonoBehaviour
{
    //玩家存档Button,玩家UID,玩家昵称
    public Button JsonUIDbutton;
    public Text UIDValueText;
    public Text NameValueText;

    public void InitJsonUIDButton(string UIDValueText,string NameValueText)
    {
        this.UIDValueText.text = UIDValueText;
        this.NameValueText.text = NameValueText;
    }
    void Start()
    {
        // int.Parse throws if the label's text is not a whole number.
        JsonUIDbutton.onClick.AddListener(() =>
        {
            //静态资源读取存档,不允许直接改动
            //加载Json资源,读取匹配存档下标
            JsonPlayerGameDataMgr.IndexJsonUID = int.Parse(UIDValueText.text);
        });


    }
}
