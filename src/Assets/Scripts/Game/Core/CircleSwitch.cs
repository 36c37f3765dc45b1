/*
 * Unity component that caches its own Transform and GameObject in Awake and keeps the
 * CircleGroundLine last passed to SetNextGround.
 */
using UnityEngine;
using engine;

namespace Assets.Scripts.Game.Core
{
    public class CircleSwitch : MonoBehaviour
    {
        [HideInInspector]
        public Transform _transform;
        [HideInInspector]
        public GameObject _gameObject;
 
        CircleCollider2D _collider;

        CircleGroundLine _nextGround;
        
        void Awake()
        {
            _transform = transform;
            _gameObject = gameObject;



        }

        /// <summary>
        /// Overwrites any earlier reference, and null is stored as given.
        /// </summary>
        public void SetNextGround(CircleGroundLine c)
        {
            _nextGround = c;
        }

    }
}
