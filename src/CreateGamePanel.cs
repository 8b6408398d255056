using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
//创建游戏界面
public class CreateGamePanel : BasePanel
{
    //输入玩家名称,确定按钮,取消按钮
    public InputField InputUID;
    public InputField InputName;
    public Button CreateSureButton;
    public Button CreateCancelButton;
    //UID不能重复判定
    private bool UIDisCreate;
    public Transform PlayerTrans;
    private Quaternion InitRotation;
    //鼠标旋转
    private float time = 0;
    private bool isSel =false;

    /// <summary>
    /// Saves the starting rotation of the preview model so it can be restored after a drag.
    /// </summary>
    public override void Init()
    {
        InitRotation = PlayerTrans.rotation;
        
        CreateSureButton.onClick.AddListener(()=>
		{
            //判断UID是否输入正确,弹出提示
            // A UID that is not a whole number is refused with the same tips panel as a used one.
            UIDisCreate = !int.TryParse(InputUID.text, out int UID);
            if(UIDisCreate)
            {
                UIManager.Instance.ShowPanel<TipsPanel>(false);
            }
            foreach (PlayerInfo playerinfo in JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList)
            {
                // Duplicates are found by comparing the entered number with each stored UID, so
                // "007" finds 7. The tips panel opens once for every match.
                if(UID == playerinfo.UID)
                {
                    UIDisCreate = true;
                    UIManager.Instance.ShowPanel<TipsPanel>(false);
                }
            }
            if(UIDisCreate==false)
            {
                //保存玩家信息
                PlayerInfo info = new PlayerInfo();
                info.UID = UID;
                // Makes the new save the current one, for the scenes that load next.
                JsonPlayerGameDataMgr.IndexJsonUID = info.UID;
                // An empty name leaves PlayerInfo's default name in place.
                if(InputName.text!="")
                {
                    info.PlayerName = InputName.text;
                }
                JsonPlayerGameDataMgr.Instance.playerData.PlayerDataList.Add(info);
                JsonPlayerGameDataMgr.Instance.SavePlayerData();
                //保存玩家背包数据
                BagInfo bagInfo = new BagInfo();
                bagInfo.UID = UID;
                JsonPlayerGameDataMgr.Instance.bagData.BagDataList.Add(bagInfo);
                JsonPlayerGameDataMgr.Instance.SaveBagData();

                //跳转页面ReceiveTask
                UIManager.Instance.HidePanel<CreateGamePanel>(false);
                SceneManager.LoadScene("ReceiveTask");
            }
		});
        CreateCancelButton.onClick.AddListener(() =>
        {
            //返回开始页面
            UIManager.Instance.HidePanel<CreateGamePanel>(false);
            UIManager.Instance.ShowPanel<BeginPanel>(true);
        });
    }

    // Mouse presses and releases last one frame, so they are read every frame.
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), 1000, 1 << LayerMask.NameToLayer("UI")))
        {
            isSel = true;
        }
        if (Input.GetMouseButton(0) && isSel)
        {
            PlayerTrans.rotation *= Quaternion.AngleAxis(Input.GetAxis("Mouse X") * 20, Vector3.up);
        }
        if (Input.GetMouseButtonUp(0))
        {
            isSel = false;
            PlayerTrans.rotation = InitRotation;
        }

    }
}
