/*
 * Message panel whose confirm button has UIManager destroy this panel immediately and then open
 * CreateGamePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : BasePanel
{
    public Button TipsSureButton;
    public Text TipsInfoText;

    public override void Init()
    {
        TipsSureButton.onClick.AddListener(()=> //若点击提示面板中的按钮后，则隐藏其本身(即TipsPanel)，并弹出创建角色面板(即CreateGamePanel)
        {
            UIManager.Instance.HidePanel<TipsPanel>(false);
            UIManager.Instance.ShowPanel<CreateGamePanel>();
        });
    }

}
