/// <summary>
/// 怪物ID: the MosterID of each monster in MosterData, and its position in MosterDataList.
/// </summary>
public enum MosterName
{
    Bat = 0,
    Egglet = 1,
    Spider = 2,
    Phantom = 3,
    //BossShadow
    Boss = 4,
    BossSpider = 5,
    Bumble = 6,
}
