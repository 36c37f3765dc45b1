/*
 * Keeps three stars drifting down and to the right across the camera view. Start creates them from
 * a pool that is built on first use. Each frame Update moves every star by its speed. Once a star
 * drops below the view, Update returns it to the pool and creates a replacement, so the count
 * stays at three.
 */
using DG.Tweening;
using engine.pools;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class LiuXingManager : MonoBehaviour
    {
        public Transform _parentTransform;
        public Camera _camera;

        // 对象池
        private GameObjectPool _starPool;
        private List<LiuXing> _list = new List<LiuXing>();

        void Start()
        {
            InitStar();
        }

        private void InitStar()
        {
            for (int i = 0; i < 3; i++)
            {
                CreateStar();
            }
        }

        private void CreateStar()
        {
            // The pool is created lazily on the first star, with the prefab loaded from Resources.
            if (_starPool == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/LiuXing");
                _starPool = Pools.Create("p_liuxing", prefab, 50, 200);
            }

            GameObject obj = _starPool.Obtain();
            LiuXing liuXing = obj.GetComponent<LiuXing>();
            liuXing._transform.parent = _parentTransform;
            Color color = Color.white;
            color.a = 0f;
            liuXing._spriteRenderer.color = color;
            // The star starts fully transparent and fades in over half a second so it doesn't pop
            // into view.
            liuXing._spriteRenderer.DOFade(1f, 0.5f);

            liuXing._transform.localScale = Vector3.one * Random.Range(0.2f, 1f);

            liuXing._speed = Random.Range(0.01f, 0.1f);
            // Stars spawn in the left 80% and upper half of the view.
            Vector2 pos = _camera.ViewportToWorldPoint(new Vector2(Random.Range(0f, 0.8f), Random.Range(0.5f, 1f)));
            liuXing._transform.position = pos;

            _list.Add(liuXing);
        }

        void Update()
        {
            // Iterating backwards lets RemoveAt drop the current star without skipping one.
            // CreateStar appends to the end, so a replacement isn't moved until the next frame.
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                LiuXing liuXing = _list[i];
                // Each frame x grows by half of what y falls; for example, a speed of 0.1 moves
                // (0.05, -0.1).
                liuXing._transform.Translate(0.5f * liuXing._speed, -1f * liuXing._speed, 0f);

                // The threshold of -0.3 lets a star pass fully out of view before it is recycled.
                if (_camera.WorldToViewportPoint(liuXing._transform.position).y < -0.3f)
                {
                    _list.RemoveAt(i);
                    Pools.Free(liuXing._gameObject, false);
                    CreateStar();
                }
            }
        }
    }
}
