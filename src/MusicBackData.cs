/*
 * Background-music settings stored as XML attributes; XMLGameDataMgr picks an entry by list
 * position through MusicIndex, not by its Index field.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class MusicBackData
{
    public  List<MusicInfo> MusicBackDataList=new List<MusicInfo>();
}
public class MusicInfo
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
