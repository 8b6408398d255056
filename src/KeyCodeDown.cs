/*
 * After its button is clicked, captures the next key or mouse button pressed and writes its name
 * into the text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyCodeDown : BasePanel
{
    public Button button;
    public Text text;

    private bool IsFocus;

    public KeyCode CurrentKeyCode;

    public override void Init()
    {
        button.onClick.AddListener(delegate ()
        {
            IsFocus = true;
        });

    }

    /// <summary>
    /// OnGUI reads the current Event while focus is set. A keyboard event writes its KeyCode name
    /// and clears focus. A held mouse button 0, 1 or 2 (left, right or middle) writes that button's
    /// label instead.
    /// </summary>
    private void OnGUI()
    {
        if(IsFocus)
        {
            if(Input.anyKeyDown)
            {
                Event e = Event.current;

                //获取键盘按键，排除鼠标按键点击问题
                if (e.isKey)
                {
                    Debug.Log("Detected key code: " + e.keyCode);
                    IsFocus = false;
                    text.text = e.keyCode.ToString();
                }

                ////获取鼠标按键
                if (Input.GetMouseButton(0))
                {
                    text.text = "鼠标左键";
                    IsFocus = false;
                }
                if (Input.GetMouseButton(1))
                {
                    text.text = "鼠标右键";
                    IsFocus = false;
                }
                if (Input.GetMouseButton(2))
                {
                    text.text = "鼠标中键";
                    IsFocus = false;
                }
            }
        }
    }
}
