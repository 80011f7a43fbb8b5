/*
 * Turns the left mouse button into one touch event per frame: Start on the press frame, Down on
 * later held frames, Up on the release frame, and nothing while idle. Listeners subscribe to
 * TouchEvent through the lazily found scene Instance, which is cleared when this object is
 * destroyed.
 */
using UnityEngine;
 
/// 格納ファイル: InputManager
/// 概要: UI以外のマウス押下フレーム処理用イベントを実装したクラス
/// 最終更新日: 2020/11/08
public class InputManager : MonoBehaviour
{
    public delegate void TouchEventHandler(InputTouch touch);
    public TouchEventHandler TouchEvent;
 
    private const string TAP_TARGET_LAYER_NAME = "TapTarget";
 
    private static InputManager _instance;
    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputManager>();
            }
            return _instance;
        }
    }
 
    public static RaycastHit RaycastToTouch(Vector2 touchScreenPosition)
    {
        var ray = Camera.main.ScreenPointToRay(touchScreenPosition);
        // Only colliders on the TapTarget layer within 500 units count. On a miss, the default hit
        // is returned and its collider is null, so callers must check it.
        Physics.Raycast(ray, out var hit, 500f, LayerMask.GetMask(TAP_TARGET_LAYER_NAME));
        return hit;
    }
 
    protected void Update()
    {
        var needUpdate = false;
        var state = TouchState.Down;
        if (Input.GetMouseButton(0))
        {
            needUpdate = true;
            if (Input.GetMouseButtonDown(0))
            {
                state = TouchState.Start;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            state = TouchState.Up;
            needUpdate = true;
        }
        if (needUpdate && TouchEvent != null)
        {
            var touch = new InputTouch(Input.mousePosition, state);
            TouchEvent.Invoke(touch);
        }
    }
 
    private void OnDestroy()
    {
        _instance = null;
    }
 
}
