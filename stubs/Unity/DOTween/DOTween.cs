// Stand-in for DOTween (DG.Tweening): a small tween runner that moves values over the engine's
// frames (EngineLoop ticks it), with eases, delays, loops, sequences and callbacks. Only the
// members the client calls; written from its calls, not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InExpo, OutBack, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopKind;
        internal Ease EaseType = Ease.OutQuad;
        internal float Overshoot = 1.70158f;
        internal TweenCallback onStart, onUpdate, onComplete, onStepComplete;
        internal bool Active = true;
        internal bool InSequence;
        private float _delayElapsed;
        private float _elapsed;
        private bool _started;
        private int _loopsDone;

        internal float FullDuration => Loops < 0 ? float.PositiveInfinity : Delay + Duration * Loops;

        /// <summary>Reads the start values when the tween begins, as DOTween does.</summary>
        protected virtual void Startup() { }

        /// <summary>Sets the value for a position inside one loop, from 0 to Duration.</summary>
        protected abstract void Render(float position, bool forward);

        internal void Tick(float dt)
        {
            if (!Active) return;
            if (_delayElapsed < Delay)
            {
                _delayElapsed += dt;
                if (_delayElapsed < Delay) return;
                dt = _delayElapsed - Delay;
            }
            Goto(_elapsed + dt);
        }

        /// <summary>Moves the tween to a time after its delay, firing its callbacks on the way.</summary>
        internal void Goto(float time)
        {
            if (!Active) return;
            if (!_started)
            {
                _started = true;
                Startup();
                Call(onStart);
            }
            _elapsed = time;
            if (Duration <= 0f)
            {
                Render(0f, true);
                Finish();
                return;
            }
            int loop = (int)(_elapsed / Duration);
            bool done = Loops >= 0 && loop >= Loops;
            while (_loopsDone < loop && (Loops < 0 || _loopsDone < Loops))
            {
                _loopsDone++;
                Call(onStepComplete);
            }
            if (done)
            {
                Render(Duration, LoopKind != LoopType.Yoyo || Loops % 2 == 1);
                Call(onUpdate);
                Finish();
                return;
            }
            float position = _elapsed - loop * Duration;
            bool forward = LoopKind != LoopType.Yoyo || loop % 2 == 0;
            Render(forward ? position : Duration - position, forward);
            Call(onUpdate);
        }

        private void Finish()
        {
            Active = false;
            Call(onComplete);
        }

        internal float Eased(float position)
        {
            float t = Duration <= 0 ? 1f : Mathf.Clamp01(position / Duration);
            switch (EaseType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBack:
                    float s = t - 1f;
                    return s * s * ((Overshoot + 1f) * s + Overshoot) + 1f;
                case Ease.OutElastic:
                    if (t == 0f || t == 1f) return t;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2 * Math.PI) / 0.3f) + 1);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void DoKill(bool complete)
        {
            if (!Active) return;
            if (complete)
            {
                if (!_started) { _started = true; Startup(); }
                // Completing always renders the forward end value, so a Yoyo tween with an even
                // number of loops ends at its end value here, while DOTween's completion leaves it
                // back at its start value.
                Render(Duration, true);
                Finish();
            }
            Active = false;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            Target = target;
            Duration = duration;
            _startup = startup;
            _apply = apply;
        }

        protected override void Startup() => _startup?.Invoke();

        protected override void Render(float position, bool forward) => _apply(Eased(position));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private float _lastPosition = -1f;

        internal Sequence() => EaseType = Ease.Linear;

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.InSequence = true;
                Duration = Math.Max(Duration, at + tween.FullDuration);
            }
            else Duration = Math.Max(Duration, at);
            _items.Add((at, tween, callback));
        }

        internal float End => Duration;

        protected override void Render(float position, bool forward)
        {
            foreach (var (at, tween, callback) in _items)
            {
                if (callback != null)
                {
                    if (at <= position && at > _lastPosition) { try { callback(); } catch (Exception e) { Debug.LogException(e); } }
                }
                else if (tween != null && position >= at && tween.Active)
                {
                    tween.Goto(Math.Max(0f, position - at - tween.Delay));
                }
            }
            _lastPosition = position >= Duration ? -1f : position;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        public static Sequence Sequence() => Register(new Sequence());

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return Register(new Tweener(null, duration, () => start = getter(), t => setter((int)Math.Round(start + (endValue - start) * t))));
        }

        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (var t in _tweens.ToArray())
                if (t.Active && Equals(t.Target, target)) { t.DoKill(complete); count++; }
            return count;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        /// <summary>Advances every running tween by the frame's time; called once a frame by the engine.</summary>
        public static void Update(float deltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                try
                {
                    if (!t.InSequence) t.Tick(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Active = false;
                }
                if (!t.Active) _tweens.Remove(t);
            }
        }

        internal static bool IsRunning(Tween tween) => tween.Active && _tweens.Contains(tween);
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            DOTween.Register(new Tweener(null, duration, null, t => onVirtualUpdate(from + (to - from) * t)));

        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            DOTween.Register(new Tweener(null, 0f, null, t => { })).SetDelay(delay).OnComplete(callback);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.EaseType = ease; return t; }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.EaseType = ease; t.Overshoot = overshoot; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.Loops = loops == 0 ? 1 : loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.LoopKind = loopType; return t.SetLoops(loops); }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.Delay = delay; return t; }

        public static T SetTarget<T>(this T t, object target) where T : Tween { t.Target = target; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.End, t, null); return s; }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.Add(s.End + interval, null, null); return s; }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.End, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.DoKill(complete);

        public static bool IsPlaying(this Tween t) => DOTween.IsRunning(t);
    }

    public static class ShortcutExtensions
    {
        private static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float start = 0;
            return DOTween.Register(new Tweener(target, duration, () => start = get(), t => set(start + (end - start) * t)));
        }

        private static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 start = default;
            return DOTween.Register(new Tweener(target, duration, () => start = get(), t => set(Vector3.LerpUnclamped(start, end, t))));
        }

        private static Color Alpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(target, duration, () => target.alpha, v => target.alpha = v, endValue);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Float(target, duration, () => target.color.a, v => target.color = Alpha(target.color, v), endValue);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Float(target, duration, () => target.volume, v => target.volume = v, endValue);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Float(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);

        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            Float(target, duration, () => target.value, v => target.value = v, endValue);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            Vector(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            Float(target, duration, () => target.localScale.x, v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue);

        /// <summary>
        /// The snapping argument is ignored here and in DOLocalMoveX and DOLocalMoveY, while
        /// DOTween rounds the moved values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, duration, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, duration, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue);

        /// <summary>Turns by Euler angles; FastBeyond360 turns the whole way instead of the short way.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Vector(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
