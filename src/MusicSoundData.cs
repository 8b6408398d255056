/*
 * Sound-effect settings in the same attribute layout; XMLGameDataMgr picks an entry by list
 * position through MusicSoundIndex, which starts at the fifth.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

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
