/*
 * Checks how UIManager and BasePanel handle a panel's life. Showing a panel that already exists
 * returns it and fades it in from alpha 0, and hiding destroys the panel after its fade, or at
 * once without one. Panels under the Canvas outlive a scene load that destroys the scene's other
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// BasePanel and UIManager: panels start, fade and go as the game shows and hides them.
public class PanelTests : GameTest
{
    [Fact]
    public void A_panel_runs_Init_once_when_it_starts_and_fades_in_when_shown_again()
    {
        Play(new PlayerInfo { UID = 1 });
        Text label = Find("Skill1Text").GetComponent<Text>();
        Assert.Equal("技能1:Q", label.text);
        // Showing the panel again returns the existing instance and restarts its fade.
        PlayerMainPanel again = UIManager.Instance.ShowPanel<PlayerMainPanel>();
        Assert.Same(Script<PlayerMainPanel>(), again);
        CanvasGroup group = again.GetComponent<CanvasGroup>();
        Assert.Equal(0, group.alpha);
        Do("wait 0.05");
        // The fade in finishes somewhere between 0.05 s and 0.15 s.
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        Do("wait 0.1");
        Assert.Equal(1, group.alpha);
        // The label set when the panel started is unchanged.
        Assert.Equal("技能1:Q", label.text);
    }

    [Fact]
    public void Hiding_with_a_fade_destroys_the_panel_after_the_fade_and_without_one_at_once()
    {
        UIManager.Instance.ShowPanel<AuthorInfoPanel>(false);
        UIManager.Instance.HidePanel<AuthorInfoPanel>();
        Do("wait 0.05");
        // Partway through the fade, the panel is still registered and present.
        Assert.NotNull(UIManager.Instance.GetPanel<AuthorInfoPanel>());
        Assert.Single(All("AuthorInfoPanel"));
        Do("wait 0.1");
        Assert.Null(UIManager.Instance.GetPanel<AuthorInfoPanel>());
        Assert.Empty(All("AuthorInfoPanel"));

        UIManager.Instance.HidePanel<BeginPanel>(false);
        Assert.Null(UIManager.Instance.GetPanel<BeginPanel>());
        // GetPanel forgets the panel at once, but the object is gone only after the frame, since
        // Unity's Destroy removes objects at the end of the frame.
        Do("wait 0.02");
        Assert.Empty(All("BeginPanel"));
    }

    [Fact]
    public void Loading_a_scene_destroys_its_objects_but_keeps_the_Canvas_and_its_panels()
    {
        GameObject main = Find("Main"), canvas = Find("Canvas");
        UIManager.Instance.ShowPanel<AuthorInfoPanel>(false);
        UnityEngine.SceneManagement.SceneManager.LoadScene("InitGameScene");
        Do("wait 0.02");
        Assert.True(main == null);
        Assert.True(canvas != null);
        Assert.Equal(canvas, UIManager.Instance.GetPanel<AuthorInfoPanel>().transform.parent.gameObject);
        Assert.Equal(canvas, UIManager.Instance.GetPanel<BeginPanel>().transform.parent.gameObject);
    }
}
