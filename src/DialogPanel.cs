/*
 * Shows the task dialogue for the save chosen by the static IndexJsonUID, and moves the player
 * between scenes as the dialogue goes on. Init reads that save and the task list, then shows the
 * first task entry whose TaskIndex and IsFinish match the save's task ID and finished flag. Each
 * Sure press steps to a later entry and stores a new task ID in the save when the entry's
 * TaskIndex changes. It then loads the scene for that task. Whenever Sure or Cancel closes the
 * panel, it sets time scale back to 1 and hides the cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 对话框
/// </summary>
public class DialogPanel : BasePanel
{
    //对话框内容
    public Text DiaLogName;
    public Text DiaLogInfo;
    public Button buttonSure;
    public Button buttonCancel;
    //数据类型为CurrentTask和isFinshTask,CurrentTask默认为1
    public int CurrentTaskID;
    public bool isFinshTask;
    //当前任务状态信息下标
    private int IndexTaskInfo;

	public override void Init()
	{
        PlayerInfo info = JsonPlayerGameDataMgr.Instance.GetNowPlayer(JsonPlayerGameDataMgr.IndexJsonUID);
        JsonPlayerGameDataMgr.Instance.LoadTaskData();
        //CurrentTaskID默认为1,0开始
        CurrentTaskID = info.CurrentTaskID;
        isFinshTask = info.isFinshTask;

        foreach (TaskInfo Taskitem in JsonPlayerGameDataMgr.Instance.taskData.TaskDataList)
        {
            // When no entry matches, IndexTaskInfo keeps its default of 0, so Sure starts from the
            // first entry while the labels keep their prefab text.
            if (Taskitem.IsFinish == isFinshTask && Taskitem.TaskIndex == CurrentTaskID)
            {
                IndexTaskInfo = JsonPlayerGameDataMgr.Instance.taskData.TaskDataList.IndexOf(Taskitem);
                DiaLogInfo.text = Taskitem.DialogInfo;
                // Entries named "NPC" show that name, and any other entry is spoken by the player,
                // so the save's name is shown instead.
                if (Taskitem.DialogName.Equals("NPC"))
                {
                    DiaLogName.text = Taskitem.DialogName;
                }
                else
                {
                    DiaLogName.text = info.PlayerName;
                }
                break;
            }
        }

        buttonSure.onClick.AddListener(() =>
		{
           
            //设定对话UI状态
            if( JsonPlayerGameDataMgr.Instance.taskData.TaskDataList[IndexTaskInfo].TaskIndex < 3)
            {
                // The index moves only while the current entry's TaskIndex is below 3, so on an
                // entry of task 3 each press stays on that entry.
                IndexTaskInfo++;
            }
            // CurrentTaskID keeps the value read in Init. So stepping from task 1 into an entry
            // with TaskIndex 2 saves task 2 as unfinished, and each later press on a task-2 entry
            // writes the save again.
            if(JsonPlayerGameDataMgr.Instance.taskData.TaskDataList[IndexTaskInfo].TaskIndex!= CurrentTaskID)
            {
                info.CurrentTaskID = JsonPlayerGameDataMgr.Instance.taskData.TaskDataList[IndexTaskInfo].TaskIndex;
                info.isFinshTask = false;
                //数据同步保存,场景间保存
                JsonPlayerGameDataMgr.Instance.SavePlayerData();
            }
            // These branches read the save as just changed above, so the press that enters a new
            // task also starts that task's scene.
            if(info.CurrentTaskID == (int)TaskName.CleanTree && info.isFinshTask == false)
            {
                //前往任务场景并关闭自身
                //Destroy GameObject,ClearObj
                Pool.Instance.ClearObj();
                SceneManager.LoadScene("FirstTaskScene");
                UIManager.Instance.HidePanel<DialogPanel>(false);
                Time.timeScale = 1;
                Cursor.visible = false;
            }
            else if(info.CurrentTaskID == (int)TaskName.ActiveTree && info.isFinshTask == false)
            {
                //前往任务场景(电击树)并关闭自身
                //Destroy GameObject,ClearObj
                Pool.Instance.ClearObj();
                SceneManager.LoadScene("FirstTaskScene");
                UIManager.Instance.HidePanel<DialogPanel>(false);
                Time.timeScale = 1;
                Cursor.visible = false;
            }
            else if(info.CurrentTaskID == 3)
            {
                //Destroy GameObject,ClearObj
                Pool.Instance.ClearObj();
                //设置完成备份,跳转场景
                info.isFinshTask = true;
                // Task 3 is marked finished and saved before CarbonScene is loaded.
                JsonPlayerGameDataMgr.Instance.SavePlayerData();
                SceneManager.LoadScene("CarbonScene");
                UIManager.Instance.HidePanel<DialogPanel>(false);
                Time.timeScale = 1;
                Cursor.visible = false;

            }
            DiaLogInfo.text = JsonPlayerGameDataMgr.Instance.taskData.TaskDataList[IndexTaskInfo].DialogInfo;
            if (JsonPlayerGameDataMgr.Instance.taskData.TaskDataList[IndexTaskInfo].DialogName.Equals("NPC"))
            {
                DiaLogName.text = JsonPlayerGameDataMgr.Instance.taskData.TaskDataList[IndexTaskInfo].DialogName;
            }
            else
            {
                DiaLogName.text = info.PlayerName;
            }
		});

        buttonCancel.onClick.AddListener(()=>
		{
            //关闭自身
            UIManager.Instance.HidePanel<DialogPanel>(false);
            Time.timeScale = 1;
            Cursor.visible = false;
        });
	}
}
