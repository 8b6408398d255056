/*
 * Key-binding data for XmlSerializer, storing each binding's index and names as XML attributes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;


public class OperationKeyCodeData
{
    public List<KeyCodeData> KeyCodeList = new List<KeyCodeData> ();
}

public class KeyCodeData
{
    [XmlAttribute]
    public int Index;
    [XmlAttribute]
    public string KeyFunctionName;
    [XmlAttribute]
    public string KeyName;

}
