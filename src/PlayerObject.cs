using UnityEngine;
/// <summary>
/// 玩家类
/// </summary>
public class PlayerObject
{
    public static PlayerObject Instance => instance;

    /// <summary>
    /// A plain object that holds the player's values, not a component, so it is made with new.
    /// </summary>
    private static PlayerObject instance = new PlayerObject();
    public int maxHp;
    public int nowHp;
    public int atk;
    public int def;
    public int maxPhy;
    public int nowPhy;


}
