// Stand-in for DOTween: the one tween the game uses (DORotate with OnComplete), run on game time
// by a runner object, as the real library does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Turns a transform's local rotation toward a target over a duration, stepped each frame by
    /// one shared runner, then calls the completion callback.
    /// </summary>
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform m_Target;
        internal Vector3 m_From;
        internal Vector3 m_To;
        internal float m_Duration;
        internal float m_Elapsed;
        internal TweenCallback m_OnComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            m_OnComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener { m_Target = target, m_From = target.localRotation.eulerAngles, m_To = endValue, m_Duration = duration };
            TweenRunner.Add(tween);
            return tween;
        }
    }

    /// <summary>Moves every running tween on each frame; a tween whose target is gone is dropped.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner s_Runner;
        private readonly List<Tweener> m_Tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (s_Runner == null) s_Runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            s_Runner.m_Tweens.Add(tween);
        }

        private void Update()
        {
            foreach (var tween in m_Tweens.ToList())
            {
                if (tween.m_Target == null)
                {
                    m_Tweens.Remove(tween);
                    continue;
                }
                tween.m_Elapsed += Time.deltaTime;
                // Linear progress in this stub, unlike DOTween, whose default ease is OutQuad.
                var euler = Vector3.Lerp(tween.m_From, tween.m_To, tween.m_Elapsed / tween.m_Duration);
                tween.m_Target.localRotation = Quaternion.Euler(euler.x, euler.y, euler.z);
                if (tween.m_Elapsed >= tween.m_Duration)
                {
                    m_Tweens.Remove(tween);
                    tween.m_OnComplete?.Invoke();
                }
            }
        }
    }
}
