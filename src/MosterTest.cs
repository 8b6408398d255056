/*
 * Fires the Animator's Hurt trigger when a Player-tagged object collides with this object or when
 * Wound is called; the Animator is fetched once in Start.
 */
using UnityEngine;
/// <summary>
/// 测试怪物攻击
/// </summary>
public class MosterTest : MonoBehaviour
{
    private Animator MosterAnimator;
    void Start()
    {
        MosterAnimator=GetComponent<Animator>();
    }

    void Update()
    {
        
    }
    void OnCollisionEnter(Collision collision)
    {
        var collisionGameObject = collision.gameObject;

        if (collisionGameObject.CompareTag("Player"))
        {
            MosterAnimator.SetTrigger("Hurt");
        }
    }
    public  void Wound()
    {
        MosterAnimator.SetTrigger("Hurt");
    }
}
