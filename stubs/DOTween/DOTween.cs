// A small working replacement for the DOTween tweening library, which is not served here: the
// tweens, settings and options that the game's scripts call, advanced by the engine's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public enum OrientType { None, ToPath }

    public struct PathOptions
    {
        public PathMode mode;
        public OrientType orientType;
        public AxisConstraint lockRotationAxis;
        public float lookAhead;
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear }

    public enum PathType { CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D }

    public enum AxisConstraint { None, X, Y, Z }

    public class Tween
    {
        internal Ease _ease = Ease.OutQuad;
        internal TweenCallback _onUpdate, _onComplete;
        readonly float _duration;
        float _elapsed;
        Action<float> _apply;

        // start runs when the tween first updates and returns what sets a progress from 0 to 1.
        internal Tween(float duration, Func<Action<float>> start)
        {
            _duration = duration;
            Updater.Add(dt =>
            {
                _apply = _apply ?? start();
                _elapsed += dt;
                float t = _duration > 0 ? Mathf.Clamp01(_elapsed / _duration) : 1;
                _apply(_ease == Ease.Linear ? t : t * (2 - t));
                _onUpdate?.Invoke();
                if (t < 1)
                {
                    return false;
                }
                _onComplete?.Invoke();
                return true;
            });
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, Func<Action<float>> start) : base(duration, start) { }
    }

    public class PathTweener : Tweener
    {
        public PathOptions plugOptions;

        internal PathTweener(float duration, Func<Action<float>> start) : base(duration, start) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t._ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t._onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t._onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                float from = target.position.y;
                return k => { Vector3 p = target.position; p.y = Mathf.Lerp(from, endValue, k); target.position = p; };
            });
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                float from = target.orthographicSize;
                return k => target.orthographicSize = Mathf.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                float from = target.color.a;
                return k => { Color c = target.color; c.a = Mathf.Lerp(from, endValue, k); target.color = c; };
            });
        }

        // From the current position through the waypoints on a Catmull-Rom curve, at an even speed.
        // With OrientType.ToPath in TopDown2D the x axis turns along the way at each step.
        public static PathTweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            PathTweener tweener = null;
            tweener = new PathTweener(duration, () =>
            {
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                var curve = new List<Vector3> { points[0] };
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, points.Count - 1)];
                    for (int s = 1; s <= resolution; s++)
                    {
                        float t = s / (float)resolution, t2 = t * t, t3 = t2 * t;
                        curve.Add(0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3));
                    }
                }
                var lengths = new List<float> { 0 };
                for (int i = 1; i < curve.Count; i++)
                {
                    lengths.Add(lengths[i - 1] + (curve[i] - curve[i - 1]).magnitude);
                }
                Func<float, Vector3> at = k =>
                {
                    float d = Mathf.Clamp01(k) * lengths[lengths.Count - 1];
                    int i = 1;
                    while (i < curve.Count - 1 && lengths[i] < d)
                    {
                        i++;
                    }
                    float seg = lengths[i] - lengths[i - 1];
                    return curve[i - 1] + (curve[i] - curve[i - 1]) * (seg > 0 ? (d - lengths[i - 1]) / seg : 1);
                };
                return k =>
                {
                    target.position = at(k);
                    PathOptions o = tweener.plugOptions;
                    if (o.orientType == OrientType.ToPath && o.mode == PathMode.TopDown2D)
                    {
                        // The turn is taken from a step of lookAhead along the path, never less
                        // than 0.001. Near the end, the step is taken backwards.
                        float ahead = Mathf.Max(o.lookAhead, 0.001f);
                        Vector3 dir = k + ahead <= 1 ? at(k + ahead) - at(k) : at(k) - at(k - ahead);
                        target.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
                    }
                };
            });
            tweener.plugOptions.mode = pathMode;
            return tweener;
        }
    }
}
