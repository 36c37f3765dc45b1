// A small working replacement for the game maker's own framework (engine, engine.utils,
// engine.pools), which is not published: the pools, camera helper and vector extensions that the
// game's scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace engine.utils
{
    public static class G
    {
        public static float Get2DCameraWidth(Camera camera)
        {
            return 2 * camera.orthographicSize * camera.aspect;
        }
    }

    public static class VectorExtensions
    {
        public static Vector2 Sub(this Vector2 a, Vector2 b)
        {
            return a - b;
        }

        // The direction in degrees, counter-clockwise from the x axis.
        public static float Angle(this Vector2 v)
        {
            return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        }
    }
}

namespace engine.pools
{
    public class GameObjectPool
    {
        public readonly string name;
        readonly GameObject _prefab;
        readonly int _max;
        readonly Stack<GameObject> _free;

        internal GameObjectPool(string name, GameObject prefab, int initial, int max)
        {
            this.name = name;
            _prefab = prefab;
            _max = max;
            _free = new Stack<GameObject>(initial);
        }

        // An active object: the last one freed, else a new copy of the prefab.
        public GameObject Obtain()
        {
            GameObject obj;
            if (_free.Count > 0)
            {
                obj = _free.Pop();
            }
            else
            {
                obj = Object.Instantiate(_prefab);
                Pools._owners[obj] = this;
            }
            obj.SetActive(true);
            return obj;
        }

        // Up to max freed objects are kept for reuse.
        internal void Free(GameObject obj)
        {
            obj.SetActive(false);
            if (_free.Count < _max)
            {
                _free.Push(obj);
            }
        }
    }

    public static class Pools
    {
        internal static readonly Dictionary<GameObject, GameObjectPool> _owners = new Dictionary<GameObject, GameObjectPool>();

        public static GameObjectPool Create(string name, GameObject prefab, int initial, int max)
        {
            return new GameObjectPool(name, prefab, initial, max);
        }

        // Every caller passes false as the second argument, and its meaning is not known; it is not used.
        public static void Free(GameObject obj, bool flag)
        {
            _owners[obj].Free(obj);
        }
    }
}
