using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// 继续游戏界面
/// </summary>
public class ContinueGamePanel : BasePanel
{
    //玩家存档控件
    public InputField SerchFilesInputField;
    public Button SerchSureButton;
    public Button SerchExitButton;
    public Transform FilePlayerPos;
    private GameObject PlayerGameObj;
    //玩家属性控件
    public Text HpValue;
    public Text PhyValue;
    public Text AtkValue;
    public Text DefValue;
    public Text Task1Value;
    public Text Task2Value;
    //选中状态下直接旋转
    private bool isSel = false;
    private Quaternion InitRotation;
    //UI存档的内容存放
    public ScrollRect FilesScrollView;
    /// <summary>
    /// Saves the pivot's starting rotation so Update can snap the model back to it when the
    /// mouse is released.
    /// </summary>
    public override void Init()
    {
        InitRotation = FilePlayerPos.rotation;
        //搜索
        SerchFilesInputField.onEndEdit.AddListener((string UID) =>
        {
            if(UID!= "")
            {
                // JsonButtonUIDList holds save UIDs in the same order as JsonUIDButtonList, so a
                // position in one list names the matching button in the other.
                foreach(int ButtonUID in JsonButtonUIDList)
                {
                    if(int.TryParse(UID, out int SearchUID) && ButtonUID == SearchUID)
                    {
                        RectTransform item0 = JsonUIDButtonList[0].GetComponent<RectTransform>();
                        RectTransform itemc = JsonUIDButtonList[JsonButtonUIDList.IndexOf(ButtonUID)].GetComponent<RectTransform>();
						//第一个Button和目标Button交换位置
						Vector3 vce = item0.position;
                        item0.position = itemc.position;
                        itemc.position = vce;
                        // Both lists must be swapped the same way as the screen positions.
                        // Otherwise a button's list position no longer matches its UID, and the
                        // click handler reads the wrong save.
                        tempButton = JsonUIDButtonList[0];
                        JsonUIDButtonList[0] = JsonUIDButtonList[JsonButtonUIDList.IndexOf(ButtonUID)];
                        JsonUIDButtonList[JsonButtonUIDList.IndexOf(ButtonUID)] = tempButton;
                        // The position is saved before slot 0 is overwritten: after that write,
                        // IndexOf(ButtonUID) returns 0.
                        int temp = JsonButtonUIDList.IndexOf(ButtonUID);
                        tempUID = JsonButtonUIDList[0];
                        JsonButtonUIDList[0] = JsonButtonUIDList[JsonButtonUIDList.IndexOf(ButtonUID)];
                        JsonButtonUIDList[temp] = tempUID;
                        // UIDs are taken as unique, so the search stops at the first match.
                        break;
                    }
                }
            }
		});
        SerchSureButton.onClick.AddListener(() =>
        {
            //关闭资源
            UIManager.Instance.HidePanel<ContinueGamePanel>(true);
            //跳转ReceiveTask场景
            SceneManager.LoadScene("ReceiveTask");
        });
        SerchExitButton.onClick.AddListener(() =>
        {
            //关闭自身
            UIManager.Instance.HidePanel<ContinueGamePanel>(false);
            //加载开始页面
            UIManager.Instance.ShowPanel<BeginPanel>(false);
        });
        
        //转换数据到其他Panel中
        foreach (Button Buttonitem in JsonUIDButtonList)
        {
            // The index is found on each click rather than captured once, so it follows any swap
            // made by the search.
            Buttonitem.onClick.AddListener(() =>
            {
                //数据转换保存
                // The button's UID, kept at its position in JsonButtonUIDList, finds its save in
                // PlayerDataList, whatever order a search has put the buttons in.
                int Index = JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList.FindIndex(p => p.UID == JsonButtonUIDList[JsonUIDButtonList.IndexOf(Buttonitem)]);
                HpValue.text = JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].PlayerHp.ToString();
                PhyValue.text = JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].PlayerPhy.ToString();
                AtkValue.text = JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].PlayerAtk.ToString();
                DefValue.text = JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].PlayerDef.ToString();
                //CurrentTaskID默认为1,0开始
                // Task 2 shows done only where the branches below say so, never the last save's state.
                Task2Value.text = "未完成";
                if(JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].CurrentTaskID == (int)TaskName.CleanTree && JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].isFinshTask==true)
                {
                    Task1Value.text = "完成";
                }
                else if(JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].CurrentTaskID > (int)TaskName.CleanTree )
                {
                    Task1Value.text = "完成";
                    if(JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].isFinshTask==true)
                    {
                        Task2Value.text = "完成";
                    }
                }
                else
                {
                    Task1Value.text = "未完成";
                    Task2Value.text = "未完成";
                }
                //如果玩家没删除,模型随着不同玩家而变化
                if(FilePlayerPos.childCount!= 0)
                {
                    Destroy(PlayerGameObj);
                }
                PlayerGameObj = Instantiate(Resources.Load<GameObject>(JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[Index].PlayerResourceName));
                PlayerGameObj.transform.SetParent(FilePlayerPos,false);
                // Moves the whole model hierarchy to the UI layer, so the layer-masked raycast in
                // Update can hit it.
                SetLayerRecursively(PlayerGameObj,LayerMask.NameToLayer("UI"));
                //拖拽玩家时旋转
                //关闭CharacterController(UI中状态),不接受射线检测
                Destroy(PlayerGameObj.transform.GetComponent<CharacterController>());
                //添加碰撞器在玩家身上
                CapsuleCollider collider = PlayerGameObj.AddComponent<CapsuleCollider>();
                collider.isTrigger = true;
                // The capsule is centred at 0.93 with a height of 1.97, so it covers the model
                // from the ground up to about head height.
                collider.center = new Vector3(0,0.93f,0);
                collider.height = 1.97f;
            });
        }
        
    }

    public override void ShowMe(bool isFade = true)
    {
        base.ShowMe(isFade);
        // Save data is reloaded on every show, and one button is created per save in file order.
        // The buttons are added to the lists without clearing them first.
        JsonPlayerGameDataMgr.Instance.LoadPlayerData();
        //存档数量
        for(int i = 0; i < JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList.Count;++i)
        {
            Button buttonUID = Instantiate(Resources.Load<Button>("UI/JsonUIDButton"));
            buttonUID.transform.SetParent(FilesScrollView.content,false);
            buttonUID.GetComponent<JsonUIDButton>().InitJsonUIDButton
                (JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[i].UID.ToString()
                ,JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[i].PlayerName);
            JsonUIDButtonList.Add(buttonUID);
            JsonButtonUIDList.Add(JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList[i].UID);
        }
    }

    //将模型转成UI图层
    public void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach(Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
    private List<Button> JsonUIDButtonList = new List<Button>();
    private List<int> JsonButtonUIDList = new List<int>();
    //存储Json存档ID
    private Button tempButton;
    private int tempUID;
    // Mouse presses and releases last one frame, so they are read every frame.
    void Update()
    {
        //玩家转动
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), 1000, 1 << LayerMask.NameToLayer("UI")))
        {
            isSel = true;
        }
        if (Input.GetMouseButton(0) && isSel)
        {
            // Each frame turns the model around the vertical axis by the horizontal mouse axis
            // times 20 degrees. For example, an axis reading of 0.5 turns it by 10 degrees.
            FilePlayerPos.rotation *= Quaternion.AngleAxis(Input.GetAxis("Mouse X") * 20, Vector3.up);
        }
        // On release, the drag ends and the model snaps back to the rotation saved in Init.
        if (Input.GetMouseButtonUp(0))
        {
            isSel = false;
            FilePlayerPos.rotation = InitRotation;
        }
    }

}
