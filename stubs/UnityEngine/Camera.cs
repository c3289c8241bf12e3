// Stand-in for the engine (UnityEngine): an orthographic camera that maps screen pixels (Screen
// size) to the world; nothing is drawn.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Half the height of the view in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        /// <summary>
        /// Pixel (0, 0) is the lower left corner of the view and (width, height) the upper right;
        /// z is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var x = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            var y = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            var local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
