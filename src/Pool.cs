/*
 * Keeps inactive GameObjects in lists keyed by resource path so they can be reused: GetObj takes
 * the oldest stored object for a name or instantiates the prefab from Resources, and SetObj
 * deactivates an object and stores it under a name.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 池子
/// </summary>
public class Pool
{
    private Dictionary<string, List<GameObject>> dic;
    public static Pool Instance => instance;
    private static Pool instance = new Pool();
    private Pool()
    {
        dic = new Dictionary<string, List<GameObject>>();
    }

    public GameObject GetObj(string name)
    {
        GameObject obj = null;
        if (dic.ContainsKey(name) && dic[name].Count > 0)
        {
            obj = dic[name][0];
            dic[name].RemoveAt(0);
        }
        else
        {
            obj = GameObject.Instantiate(Resources.Load<GameObject>(name));
        }
        obj.name = name;
        obj.SetActive(true);
        return obj;

    }
    public void SetObj(string name, GameObject obj)
    {
        obj.SetActive(false);
        if (dic.ContainsKey(name))
        {
            dic[name].Add(obj);
        }
        else
        {
            dic.Add(name, new List<GameObject>() { obj });
        }
    }
    //转换场景后清空池子
    public void ClearObj()
    {
        // Drops only the references; the objects themselves are not destroyed here.
        dic.Clear();
    }
}
