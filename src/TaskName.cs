/// <summary>
/// 任务ID: the CurrentTaskID of each task in FirstTaskScene.
/// </summary>
public enum TaskName
{
    //清除森林的怪物和BossShadow
    CleanTree = 1,
    //激活电击树
    ActiveTree = 2,
}
