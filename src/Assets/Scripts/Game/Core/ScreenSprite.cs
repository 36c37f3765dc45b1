/*
 * Scales a full-screen background sprite uniformly so its width matches the orthographic camera's
 * visible width without distortion; it runs once in Start, so later screen changes are not
 * followed.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class ScreenSprite : MonoBehaviour
    {
        private SpriteRenderer _renderer;
        private Transform _transform;
        private float _cameraSize;
        public Camera _camera;

        public float cameraWidth;

        // Use this for initialization
        void Start()
        {
            // 背景图是一个填满屏幕的、全屏的图片，下面计算根据设备的屏幕大小，精确的缩放图片到全屏大小，不变形
            // 获取背景图的的大小，设备的大小
            _renderer = gameObject.GetComponent<SpriteRenderer>();
            _transform = gameObject.GetComponent<Transform>();
            // 获取游戏相机的大小
            _cameraSize = _camera.orthographicSize;

            // 背景图的大小
            var spriteSize = _renderer.sprite.bounds.size;

            float w = _camera.orthographicSize;

            // Multiplying by 1.0f forces float division, because 1920/1080 in ints gives 1.
            float aspect = Screen.width*1.0f/Screen.height;

            cameraWidth = w*2.0f*aspect;


            // With orthographicSize 5 at 1920x1080, the width is about 17.8 units, so a
            // 10-unit-wide sprite gets scale 1.78.
            float scale = cameraWidth / spriteSize.x;

            // 得到缩放的大小
            var scaleSize = new Vector2(scale, scale);
            _transform.localScale = scaleSize;

            Debug.Log("scale:"+scaleSize);

        }


    }
}
