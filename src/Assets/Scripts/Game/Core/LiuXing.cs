/*
 * Holds one falling star's cached transform, game object, renderer and per-frame step, which
 * LiuXingManager sets and moves.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class LiuXing : MonoBehaviour
    {
        [HideInInspector]
        public Transform _transform;
        [HideInInspector]
        public GameObject _gameObject;

        public SpriteRenderer _spriteRenderer;

        public float _speed;

        private void Awake()
        {
            _transform = this.transform;
            _gameObject = this.gameObject;
        }
    }
}
