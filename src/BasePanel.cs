using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 面板基类: every panel derives from it. The panel's Init runs once, when the panel starts; ShowMe
/// and HideMe fade the panel in and out through its CanvasGroup.
/// </summary>
public abstract class BasePanel : MonoBehaviour
{
    //淡入淡出的速度,每秒改变的透明度
    private float alphaSpeed = 10;
    private CanvasGroup canvasGroup;
    private bool isShow;
    private bool isFading;
    //淡出完成后执行的事情
    private UnityAction hideCallBack;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    private void Start()
    {
        Init();
    }

    public abstract void Init();

    /// <summary>
    /// 显示面板: fades in from transparent when isFade, else shows at once.
    /// </summary>
    public virtual void ShowMe(bool isFade = true)
    {
        isShow = true;
        hideCallBack = null;
        canvasGroup.alpha = isFade ? 0 : 1;
        if (isFade && !isFading)
        {
            StartCoroutine(Fade());
        }
    }

    /// <summary>
    /// 隐藏面板: fades out, then calls callBack.
    /// </summary>
    public virtual void HideMe(UnityAction callBack)
    {
        isShow = false;
        hideCallBack = callBack;
        if (!isFading)
        {
            StartCoroutine(Fade());
        }
    }

    // One fade runs at a time; it follows isShow, so a ShowMe during a fade-out turns it back.
    private IEnumerator Fade()
    {
        isFading = true;
        while (isShow ? canvasGroup.alpha < 1 : canvasGroup.alpha > 0)
        {
            yield return null;
            canvasGroup.alpha += (isShow ? alphaSpeed : -alphaSpeed) * Time.deltaTime;
        }
        isFading = false;
        if (!isShow && hideCallBack != null)
        {
            hideCallBack();
        }
    }
}
