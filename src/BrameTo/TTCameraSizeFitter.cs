/*
 * Makes the camera orthographic with size x·H/(200·W), which keeps 10.8 units of width visible.
 * For example, a 1080x2400 screen gives size 12.
 */
using UnityEngine;

namespace BrameTo
{
    public class TTCameraSizeFitter : MonoBehaviour
    {
        //参考分辨率
        public Vector2 referenceResolution = new Vector2(1080, 1920);

        private Camera _camera;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
            _camera.orthographic = true;
            _camera.orthographicSize = referenceResolution.y / 200.0f * Screen.height * referenceResolution.x / (Screen.width * referenceResolution.y);
        }
    }
}
