/*
 * Collectible item tied to a CircleGroundLine: Awake caches its collider and "View" child, Free
 * unlinks it from the line and returns it to the pool, and StartAutoRunRoate arms a random spin
 * that RunRotate applies on each call.
 */
using engine;
using System;
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Game.Core
{
    public class Food : MonoBehaviour
    {
        GameObject _gameObject;
        public Transform _transform;
        public CircleCollider2D _collider;
        Transform _viewTransform;
        public int _idx = 0;             
        public CircleGroundLine _circleGroundLine;

        public bool _isPow;
		public bool _isFree;

        bool _runAutoRoate;
        float _runRoateSpeed = 10f;
        // Use this for initialization
        void Awake()
        {
            _gameObject = gameObject;
            _transform = transform;
            _collider = _transform.GetComponent<CircleCollider2D>();
            _viewTransform = _transform.Find("View");
            
        }

        public float Radius
        {
            get
            {
                return 0.2f;
            }
        }

        public void Free ()
		{
			// The flag turns repeated calls into no-ops, and the first call needs
			// _circleGroundLine set.
			if (!_isFree) {
				_circleGroundLine._food = null;
				_circleGroundLine = null;
				_isFree = true;
				engine.pools.Pools.Free (_gameObject, false);
			} 		
		}

        public void StartAutoRunRoate()
        {
            _runAutoRoate = true;
            // The integer overload yields 10 to 19, and the next line keeps that size with a
            // random sign, so 14 becomes 14 or -14.
            _runRoateSpeed = UnityEngine.Random.Range(10, 20);
            _runRoateSpeed = UnityEngine.Random.Range(-1f, 1f) > 0 ? Mathf.Abs(_runRoateSpeed) : -Mathf.Abs(_runRoateSpeed);
        }

        public void RunRotate()
        {
            if (_runAutoRoate)
            {
                _viewTransform.Rotate(0, 0, _runRoateSpeed * Time.deltaTime);
            }
        }
    }
}
