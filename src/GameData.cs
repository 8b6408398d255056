using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;


/// <summary>
/// Root of the saved sound settings; the [XmlAttribute] fields below serialize as attributes of
/// each list element.
/// </summary>
public class MusicSoundData
{
    public List<SoundInfo> MusicSoundDataList = new List<SoundInfo>();
}

public class SoundInfo
{
    [XmlAttribute]
    public int Index;

    [XmlAttribute]
    public bool isPlay;

    [XmlAttribute]
    public float volume;

    [XmlAttribute]
    public string ResourcesName;
}

/// <summary>
/// Root of the saved key bindings, one KeyCodeData entry per bindable function.
/// </summary>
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
