using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

/// <summary>
/// 继承了字典 和序列化接口的自定义 可序列化字典类（可以将字典结构 存到xml中保存）
/// </summary>
[XmlRoot("Dictionary")]//xml序列化标识
public class SerizlizerDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    //获取Schema 架构
    public XmlSchema GetSchema()
    {
        // No schema is needed; reading and writing are fully custom.
        return null;
    }

    //如何反序列化读取
    public void ReadXml(System.Xml.XmlReader reader)
    {
        // Entries are stored as alternating key and value elements with no wrapper per pair.
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Steps past the dictionary's start element; an empty self-closing element has no
        // EndElement, so there is nothing more to read.
        bool isEmpty = reader.IsEmptyElement;
        reader.Read();//移动到下一节点
        if (isEmpty)
        {
            return;
        }
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)//如果读取到尾据则停止
        {
            TKey key = (TKey)keySerializer.Deserialize(reader);//读取key
            TValue value = (TValue)valueSerializer.Deserialize(reader);//读取value
            // Add throws on a duplicate key in the file.
            this.Add(key, value);//添加到字典中
        }
        // Consumes the end element so the outer serializer continues at the next sibling.
        reader.Read();//移动到下一节点
    }

    //如何序列化化存储
    public void WriteXml(System.Xml.XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        foreach (KeyValuePair<TKey, TValue> kv in this)//将字典中的键和值序列化
        {
            keySerializer.Serialize(writer, kv.Key);//序列化存储key
            valueSerializer.Serialize(writer, kv.Value);//序列化存储value
        }
    }
}
