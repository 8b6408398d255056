/*
 * Victory dialog that pauses the game while open, shows a reward chosen from the current player's
 * task state, and on confirm records task completion and loads the ReceiveTask scene. A weapon
 * reward is applied by finding the bag entry whose UID equals IndexJsonUID, setting that weapon's
 * flag and saving the bag data.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryPanel : BasePanel {

    public Button ButtonSure;
    public Text InfoValue;
    public Text InfoText;

    public override void Init()
    {
        PlayerInfo Info = JsonPlayerGameDataMgr.Instance.GetNowPlayer(JsonPlayerGameDataMgr.IndexJsonUID);
        Cursor.visible = true;
        // A timeScale of 0 freezes scaled time until the confirm button sets it back to 1.
        Time.timeScale = 0;
       
        ///刷新物品
        if (Info.CurrentTaskID == (int)TaskName.ActiveTree && Info.isFinshTask == false)
        {
            InfoText.text = "完成:";
            InfoValue.text = "任务2";

        }
        if (Info.CurrentTaskID == (int)TaskName.CleanTree && Info.isFinshTask == false)
        {
            InfoText.text = "获得武器:";
            InfoValue.text = "Sword6_L";
            JsonPlayerGameDataMgr.Instance.LoadBagData();
            foreach (var bag in JsonPlayerGameDataMgr.Instance.bagData.BagDataList)
            {
                if (bag.UID==JsonPlayerGameDataMgr.IndexJsonUID)
                {
                    bag.Sword6_L_State = true;
                    JsonPlayerGameDataMgr.Instance.SaveBagData();
                    break;
                }

            }
        }

        if (Info.CurrentTaskID==3&&Info.isFinshTask==true)
        {
            
            // Random.Range with int bounds returns 0 to 99, so the values 0 to 40 grant the
            // weapon, a 41 in 100 chance.
            if (Random.Range(0,100)<=40)
            {
                InfoText.text = "获得武器:";
                InfoValue.text = "Sword7_L";
                JsonPlayerGameDataMgr.Instance.LoadBagData();
                foreach (var bag in JsonPlayerGameDataMgr.Instance.bagData.BagDataList)
                {
                    if (bag.UID == JsonPlayerGameDataMgr.IndexJsonUID)
                    {
                        bag.Sword7_L_State = true;
                        JsonPlayerGameDataMgr.Instance.SaveBagData();
                        break;
                    }

                }
            }
            else
            {
                InfoText.text = "获得武器:";
                InfoValue.text = "无";
            }
           
            
               
        }
      
        ButtonSure.onClick.AddListener(()=>
        {
            Cursor.visible = false;
            Time.timeScale = 1;
            // Only the two unfinished task states handled in Init are marked finished here, and
            // player data is saved right after each change.
            if (Info.CurrentTaskID == (int)TaskName.CleanTree&&Info.isFinshTask == false)
            {
                Info.isFinshTask = true;
                JsonPlayerGameDataMgr.Instance.SavePlayerData();
            }
            else if (Info.CurrentTaskID == (int)TaskName.ActiveTree && Info.isFinshTask == false)
            {
                Info.isFinshTask = true;
                JsonPlayerGameDataMgr.Instance.SavePlayerData();
            }
            // The pool is cleared and this panel destroyed before ReceiveTask loads; panels sit
            // under the Canvas that survives scene loads, so without this the dialog would stay on
            // screen.
            Pool.Instance.ClearObj();
            UIManager.Instance.HidePanel<VictoryPanel>(false);
            UnityEngine.SceneManagement.SceneManager.LoadScene("ReceiveTask");
        });
        // The shared sound index is set before loadMusicSoundData is called.
        XMLGameDataMgr.MusicSoundIndex = 4;
        //加载音效
        XMLGameDataMgr.Instance.loadMusicSoundData();

    }
}
