using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 发射闪电的树
/// </summary>
public class TreeUIpos : MonoBehaviour
{
    public GameObject Pos;
    GameObject Tree;
    private void Start()
    {
        Pos.SetActive(false);
        XMLGameDataMgr.Instance.LoadKeyCode();
    }

    // Update is called once per frame
    void Update()
    {
        CheckPlayer();
        // The first press while the prompt is visible grows the tree and starts the delayed
        // victory panel; later presses do nothing.
        if (Pos.activeSelf && Tree == null && Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[(int)XMLGameDataMgr.Key.AtkODialog]))
        {
            Tree = Pool.Instance.GetObj("Prefabs/Trees/Tree2");
            Tree.transform.position = new Vector3(5.73f, 0.8f, 80.58f); 
            Tree.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
            StartCoroutine(ShowVictory());
        }
    }
    public void CheckPlayer()
    {
        // This uses the same 6 x 2 x 6 proximity box as NpcDialog.
        Collider[] colliders = Physics.OverlapBox(transform.position, new Vector3(3, 1, 3), Quaternion.identity, 1 << LayerMask.NameToLayer("Player"));
        if (colliders.Length != 0)
        {
            Pos.SetActive(true);
        }
        else
        {
            Pos.SetActive(false);
        }
    }
    /// <summary>
    /// 协程延迟显示胜利界面
    /// </summary>
    IEnumerator ShowVictory()
    {
        // The 3 second WaitForSeconds uses scaled time, so it will not finish while timeScale is
        // 0.
        yield return new WaitForSeconds(3f);
        UIManager.Instance.ShowPanel<VictoryPanel>(false);
    }
}
