/*
 * Confirms quitting: Sure hides the panel and quits the application, while Cancel only hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 退出游戏界面
/// </summary>
public class ExitGamePanel : BasePanel
{
    //按钮成员
    public Button ExitSureButton;
    public Button ExitCancelButton;
    public Text ExitText;
    
    public override void Init()
    {
        ExitSureButton.onClick.AddListener(() =>
        {
            //点击退出游戏
            UIManager.Instance.HidePanel<ExitGamePanel>(false);
            Application.Quit();
        });
        ExitCancelButton.onClick.AddListener(() =>
        {
            //点击取消游戏
            UIManager.Instance.HidePanel<ExitGamePanel>(false);
        });
    }
    public override void ShowMe(bool isFade = true)
    {
        base.ShowMe(isFade);
        // Showing this panel in any scene other than InitGameScene also loads InitGameScene, and
        // the name check stops a reload when that scene is already active.
        if(SceneManager.GetActiveScene().name != "InitGameScene")
        {
            SceneManager.LoadScene("InitGameScene");
        }

    }
}
