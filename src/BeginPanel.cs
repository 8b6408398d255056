/*
 * Wires the main menu buttons to UIManager. Starting or continuing a game hides this panel and
 * opens the create or continue panel, and settings hides it and opens the settings panel. Exit and
 * info open their panels without hiding this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeginPanel : BasePanel
{
    public Button BeginGameButton;

    public Button ContinueGameButton;

    public Button SettingGameButton;

    public Button ExitGameButton;

    public Button InfoButton;
    public override void Init()
    {
        BeginGameButton.onClick.AddListener(delegate( )
        {
            UIManager.Instance.HidePanel<BeginPanel>(false);
            UIManager.Instance.ShowPanel<CreateGamePanel>(true);
        });

        ContinueGameButton.onClick.AddListener(delegate ()
        {
            UIManager.Instance.HidePanel<BeginPanel>(false);
            UIManager.Instance.ShowPanel<ContinueGamePanel>(false);
        });

        SettingGameButton.onClick.AddListener(delegate ()
        {
            UIManager.Instance.HidePanel<BeginPanel>(true);
            UIManager.Instance.ShowPanel<SettingGamePanel>(false);
        });

        ExitGameButton.onClick.AddListener(delegate ()
        {
            // This menu panel stays open underneath the exit panel.
            UIManager.Instance.ShowPanel<ExitGamePanel>(false);
        });

        InfoButton.onClick.AddListener(delegate ()
        {
            UIManager.Instance.ShowPanel<AuthorInfoPanel>(true);
        });


    }
}
