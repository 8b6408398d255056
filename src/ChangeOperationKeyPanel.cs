/*
 * Lets the player retype the key bound to the slot selected in SettingGamePanel
 * (SettingGamePanel.ButtonIndex). The new key is written with XMLGameDataMgr.ReplaceKeyCode into
 * the operation key data. Hiding this panel reopens the settings panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeOperationKeyPanel : BasePanel
{
    public Button OperationKeySureButton;

    public InputField OperationKeyInputField;

    int i = 0;

    string ErrorInputKeyName;
    public override void Init()
    {
        OperationKeySureButton.onClick.AddListener(delegate ()
        {
            if (OperationKeyInputField.text != "")
            {
                // The input is lowercased before it is compared with the stored KeyName values.
                OperationKeyInputField.text = OperationKeyInputField.text.ToLower();

                for (i = 0; i < XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList.Count; i++)
                {
                    // If another slot already uses the typed key, that slot gets the edited slot's
                    // old key, lowercased, so the two bindings swap. The edited slot then takes
                    // the typed key in the call after the loop.
                    if (OperationKeyInputField.text == XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[i].KeyName)
                    {
                        ErrorInputKeyName = XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[SettingGamePanel.ButtonIndex].KeyName;

                        ErrorInputKeyName = ErrorInputKeyName.ToLower();

                        XMLGameDataMgr.Instance.ReplaceKeyCode(XMLGameDataMgr.Instance.operationKeyCodeData, "OperationKeyCodeData", i, ErrorInputKeyName);

                        UIManager.Instance.HidePanel<ChangeOperationKeyPanel>(true);
                    }
                }

                XMLGameDataMgr.Instance.ReplaceKeyCode(XMLGameDataMgr.Instance.operationKeyCodeData, "OperationKeyCodeData", SettingGamePanel.ButtonIndex, OperationKeyInputField.text);
            }

            // Empty input only closes the panel and leaves every binding as it was.
            UIManager.Instance.HidePanel<ChangeOperationKeyPanel>(true);
        });
    }

    public override void HideMe(UnityEngine.Events.UnityAction callBack)
    {
        UIManager.Instance.ShowPanel<SettingGamePanel>(false);

        base.HideMe(callBack);

    }
}
