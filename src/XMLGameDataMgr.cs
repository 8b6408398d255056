/*
 * Keeps one shared instance that loads background-music, sound-effect and key-binding settings
 * through XmlDataMgr, applies them to Unity audio and input, and writes changes back. Music and
 * sound each get one AudioSource on a GameObject created by the first load call and reused after;
 * the clip, volume and mute come from the list entry at the static MusicIndex or MusicSoundIndex.
 * The volume and on/off methods write the new value to every entry and save; the on/off ones then
 * reload. LoadKeyCode turns saved key names into KeyCode values, and ReplaceKeyCode edits and
 * saves a binding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XMLGameDataMgr 
{
    /// <summary>
    /// The private constructor does nothing, so no file is read until one of the load methods is
    /// called.
    /// </summary>
    private static XMLGameDataMgr instance = new XMLGameDataMgr();
    public static XMLGameDataMgr Instance
    {
        get { return instance; }
    }

    //键位数据
    public OperationKeyCodeData operationKeyCodeData;

    /// <summary>
    /// Used as the out target of TryParse in LoadKeyCode, so after a load it holds the last value
    /// parsed, not any chosen binding.
    /// </summary>
    public KeyCode keycode;

    //背景音乐数据
    public MusicBackData musicBackData;
    /// <summary>
    /// A position in MusicBackDataList, not MusicInfo.Index; it must be below the list count or
    /// indexing throws.
    /// </summary>
    public static int MusicIndex = 0;
    //背景音乐载体
    private GameObject MusicBackObject;
    //背景音乐播放
    private AudioSource audioMusicBackSource;
    //背景音乐切片
    public AudioClip audioMusicBackClip;

    //音效数据
    public MusicSoundData musicSoundData;
    /// <summary>
    /// Starting at 4 means the sound list needs at least five entries before loadMusicSoundData
    /// runs.
    /// </summary>
    public static int MusicSoundIndex = 4;
    //音效载体
    private GameObject MusicSoundObject;
    //音效播放
    private AudioSource audioMusicSoundSource;
    //音效切片
    public AudioClip audioMusicSoundClip;

    //储存键位的数组
    public List<KeyCode> keyCodeslist = new List<KeyCode>();

    /// <summary>
    /// Slots of keyCodeslist by what they do.
    /// </summary>
    public enum Key
    {
        //攻击和对话
        AtkODialog = 5,
    }

    private XMLGameDataMgr()
    {

    }

    //加载背景音乐
    public int loadMusicBackData()
    {
        // Each call rereads the file, so volume or on/off changes made in memory but not saved are
        // replaced.
        musicBackData = XmlDataMgr.Instance.LoadData(typeof(MusicBackData), "MusicBackData") as MusicBackData;

        // The holder object is built only on the first call; later calls reuse its AudioSource and
        // only swap the clip. After Unity destroys the object, for example on a scene load, the ==
        // null test is true and a new one is made.
        if (MusicBackObject == null)
        {
            MusicBackObject = new GameObject("MusicBackObject");
            MusicBackObject.transform.position = Vector3.zero;
            audioMusicBackSource = MusicBackObject.AddComponent<AudioSource>();
            // Resources.Load takes a path relative to a Resources folder without the extension,
            // and returns null when nothing is found there.
            AudioClip audioClip = Resources.Load<AudioClip>(musicBackData.MusicBackDataList[MusicIndex].ResourcesName);
            audioMusicBackSource.clip = audioClip;
        }
        else
        {
            AudioClip audioClip = Resources.Load<AudioClip>(musicBackData.MusicBackDataList[MusicIndex].ResourcesName);
            audioMusicBackSource.clip = audioClip;
        }
        audioMusicBackSource.volume = musicBackData.MusicBackDataList[MusicIndex].volume;
        // Mute is the inverse of the saved isPlay: an entry with isPlay false gives mute true, and
        // Play below is skipped.
        audioMusicBackSource.mute = !(musicBackData.MusicBackDataList[MusicIndex].isPlay);
        if (audioMusicBackSource.mute == false)
        {
            audioMusicBackSource.Play();
            audioMusicBackSource.loop = true;
        }

        // Returns the list position that was applied.
        return MusicIndex;
    }

    //存储
    public void SaveMusicBackData()
    {
        XmlDataMgr.Instance.SaveData(musicBackData, "MusicBackData");
    }

    //切换背景音乐
    public void ChangeMusicBack(int MusicIndex)
    {
        // Before the first loadMusicBackData there is no source, so the switch is a no-op.
        if (MusicBackObject == null || audioMusicBackSource == null)
        {
            return;
        }
        // The parameter hides the static MusicIndex, so the static field is not changed and a
        // later loadMusicBackData returns to the track it names.
        AudioClip audioClip = Resources.Load<AudioClip>(musicBackData.MusicBackDataList[MusicIndex].ResourcesName);
        audioMusicBackSource.clip = audioClip;
        audioMusicBackSource.volume = musicBackData.MusicBackDataList[MusicIndex].volume;
        audioMusicBackSource.mute = !(musicBackData.MusicBackDataList[MusicIndex].isPlay);
        if (audioMusicBackSource.mute == false)
        {
            audioMusicBackSource.Play();
            audioMusicBackSource.loop = true;
        }
    }

    //切换背景音乐的音量
    public void ChangeMusicVolume(float Value)
    {
        if (MusicBackObject == null || audioMusicBackSource == null)
        {
            return;
        }
        // The source changes at once, and every entry takes the same volume so whichever track
        // loads later keeps it; the file is then saved.
        audioMusicBackSource.volume = Value;
        foreach (MusicInfo info in musicBackData.MusicBackDataList)
        {
            info.volume = Value;
        }
        SaveMusicBackData();
    }
    
    //是否播放背景音乐
    public void isPlayMusic(bool isPlay)
    {
        // This reads audioMusicBackSource and musicBackData directly, so loadMusicBackData must
        // already have run.
        audioMusicBackSource.mute = !isPlay;
        foreach (MusicInfo info in musicBackData.MusicBackDataList)
        {
            info.isPlay = isPlay;
        }
        SaveMusicBackData();
        // The reload rereads the just-saved file and applies mute from isPlay; with isPlay true it
        // calls Play on the current entry's clip again.
        loadMusicBackData();
    }

    //加载音效
    public int loadMusicSoundData()
    {
        // Mirrors loadMusicBackData for sound effects, using MusicSoundIndex and its own holder
        // object.
        musicSoundData = XmlDataMgr.Instance.LoadData(typeof(MusicSoundData), "MusicSoundData") as MusicSoundData;

        if (MusicSoundObject == null)
        {
            MusicSoundObject = new GameObject("MusicSoundObject");
            MusicSoundObject.transform.position = Vector3.zero;
            audioMusicSoundSource = MusicSoundObject.AddComponent<AudioSource>();
            AudioClip audioClip = Resources.Load<AudioClip>(musicSoundData.MusicSoundDataList[MusicSoundIndex].ResourcesName);
            audioMusicSoundSource.clip = audioClip;
        }
        else
        {
            AudioClip audioClip = Resources.Load<AudioClip>(musicSoundData.MusicSoundDataList[MusicSoundIndex].ResourcesName);
            audioMusicSoundSource.clip = audioClip;
        }
        audioMusicSoundSource.volume = musicSoundData.MusicSoundDataList[MusicSoundIndex].volume;
        audioMusicSoundSource.mute = !(musicSoundData.MusicSoundDataList[MusicSoundIndex].isPlay);
        if (audioMusicSoundSource.mute == false)
        {
            audioMusicSoundSource.Play();
            // Unlike the music source, loop is false, so the clip plays once per Play call.
            audioMusicSoundSource.loop = false;
        }

        return MusicSoundIndex;
    }

    //存储音效
    public void SaveMusicSoundData()
    {
        XmlDataMgr.Instance.SaveData(musicSoundData, "MusicSoundData");
    }
    
    //切换音效的音量
    public void ChangeMusicSoundVolume(float Value)
    {
        if (MusicSoundObject == null || audioMusicSoundSource == null)
        {
            return;
        }

        // Same rule as the music volume: source first, then every entry, then save.
        audioMusicSoundSource.volume = Value;
        foreach (SoundInfo info in musicSoundData.MusicSoundDataList)
        {
            info.volume = Value;
        }
        SaveMusicSoundData();
    }

    //是否播放音效
    public void isPlaySound(bool isPlay)
    {
        // Like isPlayMusic, this needs loadMusicSoundData to have created the source, and the
        // reload that follows replays the clip once when isPlay is true.
        audioMusicSoundSource.mute = !isPlay;
        foreach (SoundInfo info in musicSoundData.MusicSoundDataList)
        {
            info.isPlay = isPlay;
        }
        SaveMusicSoundData();
        loadMusicSoundData();
    }

    //存储键位
    public void SaveKeyCode()
    {
        // Writes whatever operationKeyCodeData holds; LoadKeyCode or the caller must have set it
        // first.
        XmlDataMgr.Instance.SaveData(operationKeyCodeData, "OperationKeyCodeData");
    }

    //加载键位
    public void LoadKeyCode()
    {


        // Replaces the in-memory bindings with the file's contents before keyCodeslist is rebuilt.
        operationKeyCodeData = XmlDataMgr.Instance.LoadData(typeof(OperationKeyCodeData), "OperationKeyCodeData") as OperationKeyCodeData;
        string Temp = "";
        // Each call refills keyCodeslist with the bindings now saved; a name that matches
        // nothing adds KeyCode.None, so every slot keeps its index.
        keyCodeslist.Clear();
        for (int i = 0; i < operationKeyCodeData.KeyCodeList.Count; i++)
        {
            // Each saved entry is tested against every KeyCode value in enum order, and the first
            // match ends the search for that entry.
            foreach (KeyCode code in System.Enum.GetValues(typeof(KeyCode)))
            {

                // Parsing a value's own name succeeds, and stores the parsed value in the keycode
                // field, which is what the exact-name match below adds.
                if (System.Enum.TryParse<KeyCode>(code.ToString(), out keycode))
                {
                    Temp = operationKeyCodeData.KeyCodeList[i].KeyName;
                    if (Temp.Equals(code.ToString()))
                    {
                        keyCodeslist.Add(keycode);
                        // Index i is valid here because every earlier entry added exactly one
                        // element, so the list has i + 1 items after this add.
                        Debug.Log(keyCodeslist[i]);
                        break;
                    }
                    else if (Temp == "鼠标左键")
                    {
                        // These mouse-button names are checked inside the same loop, so a match
                        // ends the search for this entry on the first KeyCode value tested.
                        keyCodeslist.Add(KeyCode.Mouse0);
                        Debug.Log(keyCodeslist[i]);
                        break;
                    }
                    else if (Temp == "鼠标中键")
                    {
                        keyCodeslist.Add(KeyCode.Mouse2);
                        Debug.Log(keyCodeslist[i]);
                        break;
                    }
                    else if (Temp == "鼠标右键")
                    {
                        keyCodeslist.Add(KeyCode.Mouse1);
                        Debug.Log(keyCodeslist[i]);
                        break;
                    }
                 
                }
            }
            // Example: saved names "W", the left mouse-button name and an unknown name give W,
            // Mouse0 and then None.
            if (keyCodeslist.Count == i)
            {
                keyCodeslist.Add(KeyCode.None);
            }
        }
    }
    /// <summary>
    /// Sets the KeyName of the entry whose Index field equals Index; if another entry already uses
    /// that name, the two entries swap names so no name appears twice. The result is always saved
    /// under OperationKeyCodeData.
    /// </summary>
    public void ReplaceKeyCode(OperationKeyCodeData obj, string FileName, int Index, string KeyName)
    {
        // codeList is the same list object as obj.KeyCodeList, so the edits below change obj
        // directly.
        List<KeyCodeData> codeList = obj.KeyCodeList;
        //记录 一下keyName在 list集合里面的位置
        int changeIndex = -1;
        // This flag and changeIndex are set once for the whole call; every entry matching Index is
        // handled with the values from the latest scan.
        bool noRepeatKey = true;
        // Entries are matched on their Index field, not on their position in the list.
        foreach (KeyCodeData data in codeList)
        {
            //                 从框框里知道想要修改第几个
            if (data.Index == Index)
            {
                //改主键就是改keyName
                foreach (KeyCodeData exChangeData in codeList)
                {
                    //  判断有没有重复
                    if (exChangeData.KeyName == KeyName)
                    {
                        // When several entries share the name, the last one found is the one used
                        // for the swap.
                        changeIndex = codeList.IndexOf(exChangeData);
                        noRepeatKey = false;
                    }
                }
                //改查到的数据
                if (noRepeatKey)
                {
                    // Example: names W, A, S, and a request to give the first entry E, give E, A,
                    // S.
                    data.KeyName = KeyName;
                }
                //有重复的
                else
                {
                    //交换Name
                    string temp = codeList[changeIndex].KeyName;
                    // Example: names W, A, S, and a request to give the first entry S, swap the
                    // first and third names, giving S, A, W; asking for the entry's own name swaps
                    // it with itself and changes nothing.
                    codeList[changeIndex].KeyName = data.KeyName;
                    data.KeyName = temp;
                }
            }
        }
        obj.KeyCodeList[Index].KeyName=codeList[Index].KeyName;

        //存储文件
        XmlDataMgr.Instance.SaveData(obj, "OperationKeyCodeData");
    }
}
