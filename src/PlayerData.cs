/*
 * Player records saved as JSON; each new PlayerInfo starts with the defaults below, and
 * JsonPlayerGameDataMgr returns the first record matching a UID.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    public List<PlayerInfo> PlayerDataList=new List<PlayerInfo>();
}

public class PlayerInfo
{
    public int UID;
    public string PlayerName = "默认玩家";

    public int PlayerHp = 50;
    public int PlayerAtk = 15;
    public int PlayerDef = 2;

    public int PlayerPhy = 100;

    public string PlayerResourceName = "Prefabs/Player001";

    //第几个任务了
    public int CurrentTaskID;
    //这个任务完成了吗？
    public bool isFinshTask;
}
