/// <summary>
/// Json序列化方式: the serializer JsonMgr uses.
/// </summary>
public enum JsonType
{
    JsonUtility,
    LitJson,
}
