// Stand-in for the engine (UnityEngine): the mouse messages the engine sends to objects with a 2D
// collider. The collider under the mouse (seen through Camera.main; the nearest to the camera when
// several) gets OnMouseDown when the left button goes down; that object then gets OnMouseDrag each
// frame while the button is held and OnMouseUp when it is released.
namespace UnityEngine
{
    public static partial class Engine
    {
        private static GameObject _mouseTarget;

        private static void SendMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _mouseTarget = null;
                var camera = Camera.main;
                if (camera != null)
                {
                    foreach (var hit in Physics2D.RaycastAll(camera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero))
                    {
                        if (_mouseTarget == null || hit.transform.position.z < _mouseTarget.transform.position.z)
                        {
                            _mouseTarget = hit.collider.gameObject;
                        }
                    }
                }
                if (_mouseTarget != null) _mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (Input.GetMouseButton(0) && _mouseTarget != null)
            {
                _mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && _mouseTarget != null)
            {
                _mouseTarget.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                _mouseTarget = null;
            }
        }
    }
}
