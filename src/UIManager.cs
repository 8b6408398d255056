/*
 * Process-wide UI registry keeping one live instance per panel type, created from its Resources
 * prefab, parented under the persistent Canvas and cached by class name. ShowPanel reuses or
 * creates, HidePanel destroys and forgets, GetPanel only looks up.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager
{ 
    /// <summary>
    /// Built on first use of the class, so a GameObject named Canvas must already exist in the
    /// loaded scene.
    /// </summary>
    static UIManager instance = new UIManager();
    public static UIManager Instance
    {
        get
        {
            return instance;
        }
    }

    Transform canvasTrans;      //界面父物体

    private Dictionary<string, BasePanel> panelDic = new Dictionary<string, BasePanel>();//面板集合

    private UIManager()
    {
        canvasTrans = GameObject.Find("Canvas").transform;//获取场景中的Canvas
        GameObject.DontDestroyOnLoad(canvasTrans.gameObject);//过场景时不要销魂父物体
    }
    /// <summary>
    /// 加载显示面板
    /// </summary>
    public T ShowPanel<T>(bool isFade=true) where T:BasePanel
    {
        string panelName = typeof(T).Name;       //获取泛型T名字

        if (panelDic.ContainsKey(panelName))     //如果字典中包含该名字
        {
            //字典中显示
            panelDic[panelName].ShowMe(isFade);
            return panelDic[panelName] as T;//返回该panel
        }

        // The prefab path is the class name, e.g. ShowPanel<TipsPanel>() loads UI/TipsPanel;
        // passing false to SetParent keeps the prefab's local layout rather than its world
        // position.
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("UI/" + panelName)); //在预设体上加载该panel
        obj.transform.SetParent(canvasTrans,false);                             //位置关系
        T panel = obj.GetComponent<T>();                                        //获取脚本
        panelDic.Add(panelName, panel);//添加到集合中

        panel.ShowMe(isFade);

        return panel;
    }

    public void HidePanel<T>(bool isFade=true) where T:BasePanel           //隐藏一个或多个panel
        //bool isFade表示是否需要使用blend effectors渐退过渡
    {
        string panelName = typeof(T).Name;
        if (panelDic.ContainsKey(panelName))
        {
            if (isFade)
            {
                // With a fade the entry stays in panelDic until HideMe's callback runs, so
                // ShowPanel for the same type during the fade returns the fading instance.
                panelDic[panelName].HideMe(delegate ()                    //当渐退效果执行完毕后做的事情
                 {
                     //执行完毕才移除
                     GameObject.Destroy(panelDic[panelName].gameObject);
                     panelDic.Remove(panelName);
                 });
            }
            else//没有渐退效果
            {
                GameObject.Destroy(panelDic[panelName].gameObject);
                panelDic.Remove(panelName);//没有过度的话直接删除该panel
            }
        }
    }
    /// <summary>
    /// 得到某个界面
    /// </summary>
    public T GetPanel<T>() where T:BasePanel
    {
        string panelName = typeof(T).Name;

        if (panelDic.ContainsKey(panelName))
            return panelDic[panelName] as T;
        return null;
    }
}
