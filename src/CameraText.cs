/*
 * Keeps the camera at a stored offset from the object tagged Player, found once in Start. Each
 * frame it follows the player, turns camera and player together with horizontal mouse movement,
 * tilts the camera with vertical movement within a fixed range, and rescales the offset with the
 * scroll wheel. Holding the middle mouse button restores a saved default offset.
 */
using UnityEngine;
/// <summary>
/// 场景摄像机
/// </summary>
public class CameraText : MonoBehaviour
{
    //绑定玩家位置
    private Transform PlayerTransform;
    //摄像机和玩家位置的偏移向量
    private Vector3 InitoffsetPosition;
    /// <summary>
    /// Camera-minus-player vector: RotateView recomputes it and ScrollView rescales it every frame.
    /// </summary>
    private Vector3 offsetPosition;
    private float offsetMagnitude;
    //控制摄像机的灵敏度
    public float scrollspeed = 5f;
    public float rotatespeedH = 20;
    public float rotatespeedV = 10;
    void Start()
    {
        PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        offsetPosition = this.transform.position - PlayerTransform.position;
        InitoffsetPosition = offsetPosition;
        offsetMagnitude = InitoffsetPosition.magnitude;
        //游戏内隐藏鼠标光标，在互动的时候调用即可打开
        Cursor.visible = false;
        //将光标限制在游戏窗口内，避免光标飞出窗口
        Cursor.lockState = CursorLockMode.Confined;
    }

    void Update()
    {
        // The camera follows first and then rotates, and ScrollView places it again from the final
        // offset.
        transform.position = PlayerTransform.position + offsetPosition;
        RotateView();
        ScrollView();
    }

    //远近视角滚轮滚动
    private void ScrollView()
    {
        float scrollMagnitude = offsetPosition.magnitude;
        scrollMagnitude += Input.GetAxis("Mouse ScrollWheel") * scrollspeed;
        // Zoom example: with a length of 10 and a scroll axis value of 0.1, the length becomes 10
        // + 0.1 × 5 = 10.5, kept between 2.5 and 17.
        scrollMagnitude = Mathf.Clamp(scrollMagnitude, 2.5f, 17f);
        //控制摄像机远近
        offsetPosition = offsetPosition.normalized * scrollMagnitude; 
        // While the length stays within 0.15 of the starting length, the saved default follows the
        // offset, so turning at the original zoom also turns the direction the middle button
        // returns to.
        if (offsetPosition != InitoffsetPosition&&Mathf.Abs(offsetPosition.magnitude-offsetMagnitude)<=0.15f)
        {
            InitoffsetPosition = offsetPosition;
        }
        if (Input.GetMouseButton(2))
        {
            offsetPosition = InitoffsetPosition;
            }
        //根据摄像机的远近计算实际位置
        transform.position = PlayerTransform.position + offsetPosition;
    }
    //旋转摄像机
    private void RotateView()
    {
        Vector3 oldPosition = transform.position;
        Quaternion oldRotation = transform.rotation;
        //绕着角色的位置和Y轴水平旋转
        transform.RotateAround(PlayerTransform.position, PlayerTransform.up, Input.GetAxis("Mouse X") * rotatespeedH * Time.deltaTime);
        //同步旋转玩家的位置，让玩家正视摄像机的方向
        PlayerTransform.RotateAround(PlayerTransform.position, PlayerTransform.up, Input.GetAxis("Mouse X") * rotatespeedH * Time.deltaTime);
        //绕着角色的位置和摄像机自身的旋转进行纵向的旋转
        transform.RotateAround(PlayerTransform.position, transform.right, Input.GetAxis("Mouse Y") * rotatespeedV * Time.deltaTime);
        // eulerAngles.x runs from 0 to 360, so tilting above the horizon reads as about 350 and is
        // rejected like a tilt steeper than 60.
        float x = transform.eulerAngles.x;
        //限制摄像机的视角旋转，只能有一定范围的倾斜，如果超出范围则不旋转，回归状态
        if (x < 3 || x > 60)
        {
            transform.position = oldPosition;
            transform.rotation = oldRotation;
            // Only the tilt is undone: the turn the player made with the camera is kept.
            transform.RotateAround(PlayerTransform.position, PlayerTransform.up, Input.GetAxis("Mouse X") * rotatespeedH * Time.deltaTime);
        }
        offsetPosition = transform.position - PlayerTransform.position;
    }
}
