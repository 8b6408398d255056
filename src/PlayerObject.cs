using UnityEngine;
/// <summary>
/// 玩家类
/// </summary>
public class PlayerObject : MonoBehaviour
{
    public static PlayerObject Instance => instance;

    /// <summary>
    /// This creates a MonoBehaviour with new, outside of any GameObject, so this static instance is
    /// not attached to a scene object.
    /// </summary>
    private static PlayerObject instance = new PlayerObject();
    public int maxHp;
    public int nowHp;
    public int atk;
    public int def;
    public int maxPhy;
    public int nowPhy;


}
