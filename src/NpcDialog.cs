/*
 * Shows DialogObject as a prompt while a Player-layer collider is near this NPC; pressing the
 * configured dialog key while it shows pauses time, shows the cursor and opens DialogPanel.
 */
using UnityEngine;

/// <summary>
/// NPC对话
/// </summary>
public class NpcDialog : MonoBehaviour
{
    public GameObject DialogObject;
    private void Start()
    {
        DialogObject.SetActive(false);
        XMLGameDataMgr.Instance.LoadKeyCode();
    }

    private void Update()
    {
        CheckPlayer();
        if (DialogObject.activeSelf && Input.GetKeyDown(XMLGameDataMgr.Instance.keyCodeslist[(int)XMLGameDataMgr.Key.AtkODialog]))
        {
            Time.timeScale = 0;
            Cursor.visible = true;
            UIManager.Instance.ShowPanel<DialogPanel>(false);
        }
    }
    public void CheckPlayer()
    {
        // Half extents (3, 1, 3) make a 6 × 2 × 6 axis-aligned box around the NPC.
        Collider[] colliders = Physics.OverlapBox(transform.position, new Vector3(3, 1, 3), Quaternion.identity, 1 << LayerMask.NameToLayer("Player"));
        if (colliders.Length != 0)
        {
            DialogObject.SetActive(true);
        }
        else
        {
            DialogObject.SetActive(false);
        }
    }
}
