/*
 * Holds one shared set of game data loaded through JsonMgr under fixed file names, and offers
 * lookups of a player by UID and a monster by MosterID. Player, monster and bag data load when the
 * instance is created; task data loads only when LoadTaskData is called, so taskData stays null
 * until then. Save methods write the in-memory object back, and later loads prefer that saved
 * file.
 */
using UnityEngine;


public class JsonPlayerGameDataMgr
{
    private static JsonPlayerGameDataMgr instance = new JsonPlayerGameDataMgr();
    public static JsonPlayerGameDataMgr Instance
    {
        get { return instance; }
    }

    public PlayerData playerData;
    public MosterData mosterData;

    public TaskData taskData;

    public BagData bagData;

    //初始化数据
    public static int IndexJsonUID = 0;

    private JsonPlayerGameDataMgr()
    {
        LoadPlayerData();
        LoadMosterData();
        LoadBagData();
    }

    //加载背包
    public void LoadBagData()
    {
        bagData = JsonMgr.Instance.LoadData<BagData>("BagData");
    }

    //保存背包
    public void SaveBagData()
    {
        JsonMgr.Instance.SaveData(bagData,"BagData");
    }

    //加载数据的方法
    public void LoadPlayerData()
    {
        playerData = JsonMgr.Instance.LoadData<PlayerData>("PlayerData");
    }

    //保存数据的方法
    public void SavePlayerData()
    {
        JsonMgr.Instance.SaveData(playerData,"PlayerData");
    }

    /// <summary>
    /// Returns null when no player has that UID.
    /// </summary>
    public PlayerInfo GetNowPlayer(int UID)
    {
        // Linear scan in list order, so with duplicate UIDs only the first entry is ever returned.
        for (int i = 0; i < playerData.PlayerDataList.Count; i++)
        {
            if (playerData.PlayerDataList[i].UID == UID)
            {
                return playerData.PlayerDataList[i];
            }
        }
        return null;
    }

    public void LoadMosterData()
    {
        mosterData = JsonMgr.Instance.LoadData<MosterData>("MosterData");
    }

    public void LoadTaskData()
    {
        taskData = JsonMgr.Instance.LoadData<TaskData>("TaskData");
    }

    public MosterInfo GetNowMosterInfo(int id)
    {
        // Same first-match scan on MosterID; null when no entry has that id.
        for(int i=0;i<mosterData.MosterDataList.Count;i++)
        {
            if(mosterData.MosterDataList[i].MosterID==id)
            {
                return mosterData.MosterDataList[i];
            }
        }
        return null;
    }
}
