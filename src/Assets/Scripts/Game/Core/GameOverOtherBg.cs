/*
 * Places two game-over background pieces around the main camera. The top piece sits above the
 * view, and the bottom tile is scaled to the camera width and rests on the bottom edge. Awake
 * registers the static instance, caches the tile's size and hides both pieces, so Show later
 * decides where they go.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class GameOverOtherBg : MonoBehaviour
    {
        public Transform _topBgTransform;

        // 背景瓷砖块
        public SpriteRenderer _bottomBgSpriteRenderer;
        public static GameOverOtherBg inst;

        private Vector3 _spriteSize;

        private void Awake()
        {
            inst = this;
            // The size is read once here, at the tile's starting scale, because Show overwrites
            // the scale later.
            _spriteSize = _bottomBgSpriteRenderer.bounds.size;

            Hide();
        }

        public void Hide()
        {
            _topBgTransform.gameObject.SetActive(false);
            _bottomBgSpriteRenderer.gameObject.SetActive(false);
        }

        public void Show()
        {
            _topBgTransform.gameObject.SetActive(true);
            _bottomBgSpriteRenderer.gameObject.SetActive(true);

            // A viewport y of 1.2 is a fifth of the view height above the top edge. z is zeroed
            // because the point otherwise takes the camera's depth.
            Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.2f, 0f));
            pos.z = 0f;
            _topBgTransform.position = pos;

            // 设置宽度
            float cameraWidth = engine.utils.G.Get2DCameraWidth(Camera.main);
            // The same factor goes on both axes to keep the tile's shape. For example, a camera 10
            // units wide over a tile 2 units wide gives a scale of 5.
            float width = cameraWidth / _spriteSize.x;
            Vector2 scale = new Vector2(width, width);
            _bottomBgSpriteRenderer.transform.localScale = scale;

            Vector3 pos1 = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 0f));
            pos1.z = 0f;
            // Raising the tile by half its scaled height lifts its lower half into view for a
            // sprite pivoted at its centre.
            pos1.y += _spriteSize.y * scale.y / 2;
            _bottomBgSpriteRenderer.transform.position = pos1;
        }
    }
}
