/*
 * Shows the player's bag as three weapon buttons and switches which weapon object under the
 * Player-tagged object is active. Init loads the bag data and picks the entry whose UID equals
 * JsonPlayerGameDataMgr.IndexJsonUID. That entry's sword state flags decide which buttons are
 * shown, and Init then wires the clicks. A click looks the weapon up by name with the recursive
 * FindWeapon and swaps it against WeaponName, which tracks the active weapon. Closing sets the
 * time scale back to 1 and hides the cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagPanel : BasePanel
{
    public Button button;
    public Button button2;
    public Button button3;

    public Button ButtonClose;

    /// <summary>
    /// Name of the weapon object treated as active under the player; it starts as Sword3_L, so that
    /// object counts as held when the panel opens.
    /// </summary>
    private string WeaponName = "Sword3_L";

    /// <summary>
    /// Position of the matching bag entry; it stays 0 when no entry's UID matches.
    /// </summary>
    private int Index;

    private GameObject obj;
    public override void Init()
    {
        obj = GameObject.FindGameObjectWithTag("Player");

        // The bag data is loaded first because the loop below reads BagDataList straight away.
        JsonPlayerGameDataMgr.Instance.LoadBagData();

        for (int i = 0; i < JsonPlayerGameDataMgr.Instance.bagData.BagDataList.Count; i++)
        {
            if (JsonPlayerGameDataMgr.Instance.bagData.BagDataList[i].UID == JsonPlayerGameDataMgr.IndexJsonUID)
            {
                Index = JsonPlayerGameDataMgr.Instance.bagData.BagDataList.IndexOf(JsonPlayerGameDataMgr.Instance.bagData.BagDataList[i]);

                // A false state flag gives alpha 0 and turns interactable off, so a button shows
                // and responds only for a weapon flagged as owned.
                CanvasGroup cg = button.GetComponent<CanvasGroup>();

                cg.alpha = JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword3_L_State == true ? 1 : 0;

                cg.interactable = JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword3_L_State;

                CanvasGroup cg2 = button2.GetComponent<CanvasGroup>();

                cg2.alpha = JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword6_L_State == true ? 1 : 0;

                cg2.interactable = JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword6_L_State;

                CanvasGroup cg3 = button3.GetComponent<CanvasGroup>();

                cg3.alpha = JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword7_L_State == true ? 1 : 0;

                cg3.interactable = JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword7_L_State;

                // The loop stops at the first entry whose UID matches.
                break;
            }
        }
        #region  武器切换点击事件
        button.onClick.AddListener(delegate ()
        {
            Transform tmpTransform = FindWeapon(obj.transform, JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword3_L);
            // Clicking the weapon already held does nothing. Otherwise the held object is switched
            // off before the chosen one is switched on, and its name is recorded for the next
            // swap.
            if (!tmpTransform.gameObject.name.Equals(WeaponName))
            {
                FindWeapon(obj.transform, WeaponName).gameObject.SetActive(false);
                tmpTransform.gameObject.SetActive(true);
                WeaponName = tmpTransform.gameObject.name;
            }
        });

        button2.onClick.AddListener(delegate ()
        {
            Transform tmpTransform = FindWeapon(obj.transform, JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword6_L);
            if (!tmpTransform.gameObject.name.Equals(WeaponName))
            {
                FindWeapon(obj.transform, WeaponName).gameObject.SetActive(false);
                tmpTransform.gameObject.SetActive(true);
                WeaponName = tmpTransform.gameObject.name;
            }
        });

        button3.onClick.AddListener(delegate ()
        {
            Transform tmpTransform = FindWeapon(obj.transform, JsonPlayerGameDataMgr.Instance.bagData.BagDataList[Index].Sword7_L);
            if (!tmpTransform.gameObject.name.Equals(WeaponName))
            {
                FindWeapon(obj.transform, WeaponName).gameObject.SetActive(false);
                tmpTransform.gameObject.SetActive(true);
                WeaponName = tmpTransform.gameObject.name;
            }
        });

        //关闭Button
        ButtonClose.onClick.AddListener(delegate ()
        {
            // A time scale of 1 lets gameplay run at normal speed once the bag closes.
            Time.timeScale = 1;
            Cursor.visible = false;
            UIManager.Instance.HidePanel<BagPanel>(false);
        });
        #endregion
    }

    /// <summary>
    /// 从父节点开始依次查找，递归遍历子节点，找到返回
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public Transform FindWeapon(Transform Parent, string name)
    {
        // Transform.Find with a plain name looks only at direct children, so deeper levels are
        // reached by recursing into each child in order. The first match in this depth-first walk
        // wins, and null comes back when no object in the subtree has the name.
        Transform tf = Parent.Find(name);
        if (tf != null)
        {
            return tf;
        }
        for (int i = 0; i < Parent.childCount; i++)
        {
            Transform ChildWeapon = FindWeapon(Parent.GetChild(i), name);
            if (ChildWeapon != null)
            {
                return ChildWeapon;
            }
        }
        return null;
    }

}
