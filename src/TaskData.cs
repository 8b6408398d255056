/*
 * Task dialog records from JSON, loaded only when LoadTaskData is called.
 */
using System.Collections.Generic;

public class TaskData
{
    public List<TaskInfo> TaskDataList=new List<TaskInfo>();
}
public class TaskInfo
{
    public int TaskIndex;

    public string DialogName;

    public string DialogInfo;

    public bool IsFinish;
}
