/*
 * At scene start, shows the BeginPanel, logs the save folder, then selects the first
 * background-music entry and loads it through XMLGameDataMgr.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    private KeyCode keycode;
    private bool isKeyFound;

    string keyString = "W";   
    
    void Start()
    {
        UIManager.Instance.ShowPanel<BeginPanel>(false);

        Debug.Log(Application.persistentDataPath);

        
        //初始化为第一首歌
        XMLGameDataMgr.MusicIndex = 0;
        // MusicIndex is set first because loading reads the entry at that list position.
        XMLGameDataMgr.Instance.loadMusicBackData();
    }

    private int Index = 1;

    // Update is called once per frame
    void Update()
    {
    }
}
