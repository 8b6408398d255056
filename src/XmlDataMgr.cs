/*
 * Singleton helper that writes objects as XML under the persistent data folder and reads them
 * back, falling back to a default copy in StreamingAssets and then to a fresh instance.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
/// <summary>
/// Xml序列化反序列化工具类
/// </summary>
public class XmlDataMgr{

    private static XmlDataMgr instance = new XmlDataMgr();
    public static XmlDataMgr Instance => instance;
    private XmlDataMgr() { }

    /// <summary>
    /// 序列化 存储数据
    /// </summary>
    /// <param name="data">数据</param>
    /// <param name="fileName">文件名</param>
    public void SaveData(object data,string fileName)
    {
        // fileName gets .xml appended, e.g. Setting becomes persistentDataPath/Setting.xml;
        // StreamWriter replaces any existing file there.
        string path = Application.persistentDataPath + "/" + fileName + ".xml";
        using (StreamWriter writer = new StreamWriter(path))
        {
            // Serializes by the runtime type of data, not by object.
            XmlSerializer serializer = new XmlSerializer(data.GetType());
            serializer.Serialize(writer, data);
        }
    }

    /// <summary>
    /// 反序列化 加载数据
    /// </summary>
    /// <param name="fileName">文件名</param>
    public object LoadData(System.Type type,string fileName)
    {
        //序列化路径
        string path = Application.persistentDataPath + "/" + fileName + ".xml";
        if(!File.Exists(path))
        {
            //默认资源文件路径
            path = Application.streamingAssetsPath + "/" + fileName + ".xml";
            // When neither file exists, type needs a public parameterless constructor for
            // Activator.CreateInstance.
            if (!File.Exists(path))
            {
                //如果还找不到 就返回new一个对象
                return Activator.CreateInstance(type);
            }
              
        }

        // The reader rejects DTDs and resolves no external resources while parsing.
        using (StreamReader reader = new StreamReader(path))
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            XmlSerializer serializer = new XmlSerializer(type);
            return serializer.Deserialize(xmlReader);
        }
    }
}
