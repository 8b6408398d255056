/*
 * Saves objects as JSON text files and reads them back, with LitJson as the default serializer and
 * Unity's JsonUtility as the other choice. Writes go only to persistentDataPath, while reads try
 * persistentDataPath first and then streamingAssetsPath, so a shipped file is read until a save
 * exists.
 */
using System.IO;
using UnityEngine;

public class JsonMgr
{
    private static JsonMgr instance = new JsonMgr();

    public static JsonMgr Instance
    {
        get { return instance; }
    }

    private JsonMgr()
    {

    }

    //存
    public void SaveData(object data,string fileName,JsonType type=JsonType.LitJson)
    {
        // For fileName "BagData" this is persistentDataPath + "/BagData.json"; WriteAllText
        // replaces any existing file completely.
        string filePath = Application.persistentDataPath + "/" + fileName + ".json";
        string jsonStr = "";
        switch(type)
        {
            case JsonType.JsonUtility:
                jsonStr = JsonUtility.ToJson(data);
                break;
            case JsonType.LitJson:
                jsonStr = LitJson.JsonMapper.ToJson(data);
                break;


        }
        File.WriteAllText(filePath, jsonStr);
    }

    //取
    public T LoadData<T>(string fileName,JsonType type=JsonType.LitJson) where T:new()
    {
        string filePath = Application.persistentDataPath + "/" + fileName + ".json";
        if(!File.Exists(filePath))
        {
            filePath = Application.streamingAssetsPath + "/" + fileName + ".json";
        }
        // With neither file present a fresh T is returned, which is why T must have a
        // parameterless constructor.
        if(!File.Exists(filePath))
        {
            return new T();
        }

        string jsonStr = File.ReadAllText(filePath);
        // A type value outside the two cases below leaves this at default(T), null for class
        // types.
        T data = default(T);
        switch(type)
        {
            case JsonType.JsonUtility:
                data = JsonUtility.FromJson<T>(jsonStr);
                break;
            case JsonType.LitJson:
                data = LitJson.JsonMapper.ToObject<T>(jsonStr);
                break;
        }

        return data;
        

    }

  
}
