/*
 * Start and Update are both empty, so this behaviour has no effect.
 */
using UnityEngine;
/// <summary>
/// 扩充内容
/// </summary>
public class PlantTreeUI : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
