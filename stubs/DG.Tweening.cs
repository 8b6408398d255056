// Stand-in for the DOTween package, which is not served here. SettingGamePanel.cs and
// SpiderMoster.cs import the namespace and use nothing from it, so it holds one placeholder type.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
