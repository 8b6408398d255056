using UnityEngine;
/// <summary>
/// 测试跳跃
/// </summary>
public class TestJump : MonoBehaviour
{
    CharacterController controller;
    /// <summary>
    /// The vertical speed persists across frames and integrates gravity while airborne.
    /// </summary>
    float verticalSpeed;//垂直方向的速度
    float jumpSpeed = 8;
    /// <summary>
    /// A jump at 8 against gravity 20 peaks after 0.4 seconds at a height of about 1.6.
    /// </summary>
    float gravity = 20;//奇怪：重力一定要比跳跃速度大，否则角色飞起来

    // Start is called before the first frame update
    private void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    private void Update()
    {
        H_update();
    }

    /// <summary>
    /// Jumps on Space while grounded, and falls by gravity while in the air; called from Update.
    /// </summary>
    private void H_update()
    {
        //垂直方向的速度，左往右：按键检测、地面检测、模拟重力
        if (IsGrounded())//地面检测太有必要了
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                verticalSpeed = jumpSpeed;
            }
        }
        else
        {
            verticalSpeed -= (gravity * Time.deltaTime);//模拟重力
        }
        //垂直方向的位移:垂直速度和高度的换算
        Vector3 offsetPosition = new Vector3(0, verticalSpeed, 0);//x,z无偏移
        controller.Move(offsetPosition * Time.deltaTime);
    }
    //检测是否在地面
    private bool IsGrounded()
    {
        //可以使用概率学的3原则，取稍大一点的值进行布尔值判断，排除极端情况
        float isDistance = controller.bounds.extents.y + 0.1f;    //松开空格时特别容易产生不同结果的布尔值
        return (Physics.Raycast(new Ray(this.transform.position, Vector3.down), isDistance));//角色发射的射线
    }
}
