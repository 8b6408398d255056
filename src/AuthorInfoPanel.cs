/*
 * Once Init registers it, clicking buttonSure hides this author info panel through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuthorInfoPanel : BasePanel
{
    public Button buttonSure;
    public override void Init()
    {
        buttonSure.onClick.AddListener(delegate ()
        {
            UIManager.Instance.HidePanel<AuthorInfoPanel>(true);
        });

    }
}
