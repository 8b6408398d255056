/*
 * Settings panel with an audio sub-view and a key-binding sub-view, both backed by the
 * XMLGameDataMgr singleton. The music and operation buttons swap sub-views and call ShowMe(false),
 * which reruns UpdateAllKey and the audio sync for whichever view is now active. Rebinding takes
 * two steps: clicking a key button stores its index and sets IsFocus, then OnGUI catches the next
 * key or mouse press, writes its name on that button and calls UpdateAllKey to save it and relabel
 * every button.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Event = UnityEngine.Event;

public class SettingGamePanel : BasePanel
{
    public Button MusicButton;
    public Button OperationButton;
    public Button SaveExitButton;
    public Transform SettingMusicGameobj;
    public Slider MusicSlider;
    public Slider SoundSlider;
    public Toggle MusicToggle;
    public Toggle SoundToggle;
    /// <summary>
    /// True from a key button's click until the next key or mouse press is caught; while it is set,
    /// OnGUI listens and UpdateAllKey writes the pending binding.
    /// </summary>
    private bool IsFocus = false;
    public KeyCode CurrentKeyCode;
    public Transform SettingOperationGameObj;
    public List<Button> ButtonList;
    public static int ButtonIndex;
    string ButtonName = "";
    public override void Init()
    {
        MusicSlider.onValueChanged.AddListener((value) =>
        {
            XMLGameDataMgr.Instance.ChangeMusicVolume(value);
        });
        MusicToggle.onValueChanged.AddListener((isPlay) =>
        {
            XMLGameDataMgr.Instance.isPlayMusic(isPlay);
        });
        SoundSlider.onValueChanged.AddListener((value) =>
        {
            XMLGameDataMgr.Instance.loadMusicSoundData();
            XMLGameDataMgr.Instance.ChangeMusicSoundVolume(value);
        });
        SoundToggle.onValueChanged.AddListener((isPlay) =>
        {
            XMLGameDataMgr.Instance.loadMusicSoundData();
            XMLGameDataMgr.Instance.isPlaySound(isPlay);
        });
        MusicButton.onClick.AddListener(()=> 
        {
            SettingOperationGameObj.gameObject.SetActive(false);
            SettingMusicGameobj.gameObject.SetActive(true);
            ShowMe(false);
        });
        OperationButton.onClick.AddListener(() => 
        {
            SettingMusicGameobj.gameObject.SetActive(false);
            SettingOperationGameObj.gameObject.SetActive(true);
            ShowMe(false);
        });
        SaveExitButton.onClick.AddListener(()=> 
        {
            // Hiding without fade destroys this panel at once; the begin panel is reopened only
            // when the active scene is InitGameScene.
            UIManager.Instance.HidePanel<SettingGamePanel>(false);
            if (SceneManager.GetActiveScene().name== "InitGameScene")
            {
                UIManager.Instance.ShowPanel<BeginPanel>();
            }
            
        });
        foreach (var ButtonItem in ButtonList)
        {
            // Each foreach iteration gets its own ButtonItem, so every listener looks up its own
            // button, e.g. the third button sets ButtonIndex to 2.
            ButtonItem.onClick.AddListener(() =>
            {
                ButtonIndex = ButtonList.IndexOf(ButtonItem);
                IsFocus = true;
            });
        }

    }
    public override void ShowMe(bool isFade=true)
    {
        base.ShowMe(isFade);
        UpdateAllKey();
        if (SettingMusicGameobj.gameObject.activeSelf)
        {
            // Assigning Slider.value and Toggle.isOn fires the listeners from Init when the value
            // differs, so these lines can pass the stored values back through XMLGameDataMgr.
            MusicSlider.value = XMLGameDataMgr.Instance.musicBackData.MusicBackDataList[XMLGameDataMgr.MusicIndex].volume;
            MusicToggle.isOn = XMLGameDataMgr.Instance.musicBackData.MusicBackDataList[XMLGameDataMgr.MusicIndex].isPlay;
        }
       

    }

    public void UpdateAllKey()
    {
        // Only while a rebind is pending is the text OnGUI just put on button ButtonIndex handed
        // to ReplaceKeyCode, before the labels are rebuilt from reloaded data.
        if (IsFocus)
        {
            XMLGameDataMgr.Instance.ReplaceKeyCode(XMLGameDataMgr.Instance.operationKeyCodeData, "OperationKeyCodeData", ButtonIndex, ButtonList[ButtonIndex].GetComponentInChildren<Text>().text);
        }

        if (SettingOperationGameObj.gameObject.activeSelf)
        {
            XMLGameDataMgr.Instance.LoadKeyCode();
            // i indexes KeyCodeList alongside ButtonList and advances even for a button without
            // Text, so each label stays paired with its own entry.
            int i = 0;
            foreach (var item in ButtonList)
            {
                if (item.GetComponentInChildren<Text>() != null)
                {
                    ButtonName = XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[i].KeyName;
                    ButtonName = ButtonName.ToUpper();
                    item.GetComponentInChildren<Text>().text = ButtonName;
                }
                i++;
            }
        }

    }

    private void OnGUI()
    {
        if (IsFocus)
        {
            Event e = Event.current;
            // Input.anyKeyDown is also true for mouse clicks, so keyboard keys come from
            // Event.isKey and mouse buttons from the three checks below.
            if (Input.anyKeyDown)
            {
                if (e.isKey)
                {
                    Debug.Log("Detected key code: " + e.keyCode);
                    ButtonList[ButtonIndex].GetComponentInChildren<Text>().text = e.keyCode.ToString();
                    // UpdateAllKey must run before IsFocus is cleared, because only a set IsFocus
                    // makes it save the new binding.
                    UpdateAllKey();
                    IsFocus = false;
                }
                if (Input.GetMouseButton(0))
                {
                    ButtonList[ButtonIndex].GetComponentInChildren<Text>().text = "Mouse0";
                    UpdateAllKey();
                    IsFocus = false;

                }
                if (Input.GetMouseButton(1))
                {
                    ButtonList[ButtonIndex].GetComponentInChildren<Text>().text = "Mouse1";
                    UpdateAllKey();
                    IsFocus = false;

                }
                if (Input.GetMouseButton(2))
                {
                    ButtonList[ButtonIndex].GetComponentInChildren<Text>().text = "Mouse2";
                    UpdateAllKey();
                    IsFocus = false;

                }
            }
        }
    }
}
