// Stand-in for the Fungus flowchart library's FungusManager, the scene's single holder of the
// library's managers (created on first use), and its CameraManager, which fades the screen.
using UnityEngine;

namespace Fungus
{
    [RequireComponent(typeof(CameraManager))]
    public class FungusManager : MonoBehaviour
    {
        private static FungusManager _instance;

        public static FungusManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<FungusManager>();
                }
                if (_instance == null)
                {
                    _instance = new GameObject("FungusManager").AddComponent<FungusManager>();
                }
                return _instance;
            }
        }

        public CameraManager CameraManager { get { return GetComponent<CameraManager>(); } }
    }

    public class CameraManager : MonoBehaviour
    {
        // 0 shows the scene, 1 covers it.
        private float _fadeAlpha;
        private float _targetAlpha;
        private float _fadeSpeed;

        /// <summary>
        /// Fades the screen cover to targetAlpha over fadeDuration seconds of game time.
        /// </summary>
        public virtual void Fade(float targetAlpha, float fadeDuration)
        {
            _targetAlpha = targetAlpha;
            _fadeSpeed = fadeDuration > 0f ? Mathf.Abs(targetAlpha - _fadeAlpha) / fadeDuration : float.MaxValue;
        }

        private void Update()
        {
            _fadeAlpha = Mathf.MoveTowards(_fadeAlpha, _targetAlpha, _fadeSpeed * Time.deltaTime);
        }
    }
}
