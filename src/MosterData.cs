/*
 * Monster stat records loaded from JSON; JsonPlayerGameDataMgr returns the first entry whose
 * MosterID matches.
 */
using System.Collections.Generic;

public class MosterData
{
    public List<MosterInfo> MosterDataList=new List<MosterInfo>();
}

public class MosterInfo
{
    public int MosterID;

    public int Hp;

    public float Speed;

    public int Def;

    public int Atk;

    public string ResourcesName;

    public bool isBoss;


}
