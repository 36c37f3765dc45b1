/*
 * Static-instance menu background. It fades the logo out over 0.3 seconds when a game starts and
 * back in on Home, and it reports the world position of the top-left theme sprite.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class MenuStartBg : MonoBehaviour
    {
        public static MenuStartBg inst;

        public SpriteRenderer _logoTxt;

        // 左上角主题色
        public SpriteRenderer _LeftTopSpriteRenderer;

        private void Awake()
        {
            inst = this;
        }

        public void StartGame()
        {
            _logoTxt.DOFade(0f, 0.3f);
        }

        public void Home()
        {
            _logoTxt.DOFade(1f, 0.3f);
        }

        public Vector2 GetLeftTopBgPos()
        {
            // The Vector2 return type drops z.
            return _LeftTopSpriteRenderer.transform.position;
        }
    }
}
