/*
 * Pauses the game and shows the cursor as soon as Init runs. Sure resumes time, clears the pool,
 * hides the panel and sends the player back to ReceiveTask.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 玩家死亡页面
/// </summary>
public class PlayerDiePanel : BasePanel
{
    public Button buttonSure;
    public override void Init()
    {
        //玩家死亡,Scene暂停
        Time.timeScale = 0;
        Cursor.visible = true;
        buttonSure.onClick.AddListener(()=>
        {
            //退出场景,返回ReceiveTask
            Time.timeScale = 1;
            Cursor.visible = true;
            //Destroy GameObject,ClearObj
            Pool.Instance.ClearObj();
            UIManager.Instance.HidePanel<PlayerDiePanel>(false);
            SceneManager.LoadScene("ReceiveTask");
        });
    }
}
