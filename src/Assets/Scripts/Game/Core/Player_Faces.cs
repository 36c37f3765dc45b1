/*
 * Holds the face variants as child objects and shows one at random. Awake expects the children to
 * be named F1 through Fn, where n is the child count. RandFace hides all of them and shows one,
 * each with equal chance.
 */
using System;
using UnityEngine;
namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// 玩家角色表情
    /// </summary>
    public class Player_Faces : MonoBehaviour
    {
        private GameObject[] _faceGameObjects;
        /// <summary>
        /// 当前脸
        /// </summary>
        GameObject _currFaceGameObject;
        private void Awake()
        {
            var len = transform.childCount;
            _faceGameObjects = new GameObject[len];
            for (int i = 0; i < len; i++)
            {
                _faceGameObjects[i] = transform.Find("F" + (i + 1)).gameObject;
            }
        }
        public void RandFace()
        {
            Debug.Log(_faceGameObjects.Length);
            for (int i = 0; i < _faceGameObjects.Length; i++)
            {
                _faceGameObjects[i].SetActive(false);
            }
            _currFaceGameObject = _faceGameObjects[UnityEngine.Random.Range(0, _faceGameObjects.Length)];
            _currFaceGameObject.SetActive(true);
        }
    }
}
