// Stand-in for DOTween (not DOTween's code): DOTween.To plays a float tween by itself on the frame
// clock and ends on exactly its end value; a Sequence plays what was appended to it before it started
// (appends after that are ignored, and those tweens play by themselves). Only the members src/ calls.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void DOSetter<T>(T pNewValue);

    public abstract class Tween
    {
        internal bool started, complete, autoKill = true, owned;
        internal abstract bool Advance(float dt);   // true when it has ended
    }

    public class Tweener : Tween
    {
        internal DOSetter<float> setter;
        internal float from, to, duration, elapsed;
        internal override bool Advance(float dt)
        {
            started = true;
            elapsed += dt;
            float t = duration <= 0 ? 1f : Math.Min(1f, elapsed / duration);
            float eased = 1f - (1f - t) * (1f - t);   // DOTween's default ease, OutQuad
            try { setter(t >= 1f ? to : from + (to - from) * eased); }
            catch (Exception ex) { UnityEngine.Debug.Log("DOTween safe mode: a tween's target is gone (" + ex.GetType().Name + "); the tween is killed"); t = 1f; }
            return complete = t >= 1f;
        }
    }

    public class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        int index;
        internal override bool Advance(float dt)
        {
            started = true;
            while (index < children.Count)
            {
                if (!children[index].Advance(dt)) return false;
                index++;
                // The time left over when a child ends is dropped, so the next child gets zero and
                // only shows its start value this frame. A DOTween sequence instead hands the
                // remainder on along its timeline.
                dt = 0;
            }
            return complete = true;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            active.Add(s);
            return s;
        }

        public static Core.TweenerCore<float, float, Plugins.Options.FloatOptions> To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = new Core.TweenerCore<float, float, Plugins.Options.FloatOptions> { setter = setter, from = startValue, to = endValue, duration = duration };
            active.Add(t);
            return t;
        }

        internal static void Kill(Tween t) => active.Remove(t);

        internal static void StepAll()
        {
            float dt = UnityEngine.Time.deltaTime;
            foreach (var t in active.ToArray())
            {
                if (t.owned) { active.Remove(t); continue; }
                if (t.complete || t.Advance(dt)) active.Remove(t);
            }
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null) DOTween.Kill(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null || s.started || s.complete || t.started) return s;   // DOTween refuses these
            t.owned = true;
            s.children.Add(t);
            return s;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            // Nothing reads autoKill, so an ended tween always leaves the active list, whereas
            // DOTween keeps a tween alive after SetAutoKill(false).
            t.autoKill = autoKillOnCompletion;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
}
