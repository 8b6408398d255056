/*
 * Leaves the current scene one level up: from ReceiveTask it goes to InitGameScene with the cursor
 * shown, and from any other scene to ReceiveTask with the cursor hidden. Both paths hide this
 * panel and PlayerMainPanel and set time scale back to 1, which undoes the pause set when
 * PlayerMainPanel opened this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 退出游戏
/// </summary>
public class ExitPanel : BasePanel
{
    //返回按钮
    public Button buttonSure;
    public Button buttonCancel;

    public override void Init()
    {
        buttonSure.onClick.AddListener(() =>
		{
            //判断当前场景:ReceiveTask
            if (SceneManager.GetActiveScene().name == "ReceiveTask")
            {
                UIManager.Instance.HidePanel<ExitPanel>(false);
                UIManager.Instance.HidePanel<PlayerMainPanel>(false);
                Time.timeScale = 1;
                Cursor.visible = true;
                SceneManager.LoadScene("InitGameScene");
            }
            else//场景为FirstTAskScene
            {
                UIManager.Instance.HidePanel<ExitPanel>(false);
                UIManager.Instance.HidePanel<PlayerMainPanel>(false);
                Time.timeScale = 1;
                Cursor.visible = false;
                SceneManager.LoadScene("ReceiveTask");

            }
            Pool.Instance.ClearObj();
        });
        buttonCancel.onClick.AddListener(()=>
        {
            //关闭自身
            UIManager.Instance.HidePanel<ExitPanel>(false);
            // Cancel returns to play, so the cursor is hidden again and time resumes.
            Cursor.visible = false;
            Time.timeScale = 1;
        });
    }
}
