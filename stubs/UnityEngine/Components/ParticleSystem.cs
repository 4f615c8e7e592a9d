// Stand-in for UnityEngine: ParticleSystem as play/stop state with particle life after Stop (headless).
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startLifetime = 1;
        /// <summary>
        /// Starts stopped: a system here plays only after Play, unlike Unity, whose particle
        /// systems play on awake by default.
        /// </summary>
        bool playing;
        float stoppedAt = float.NegativeInfinity;

        public bool isPlaying => playing;

        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => p.playing = true);

        public void Stop(bool withChildren = true) => Each(withChildren, p => {
            if (p.playing) { p.playing = false; p.stoppedAt = Time.time; }
        });

        public void Clear(bool withChildren = true) => Each(withChildren, p => p.stoppedAt = float.NegativeInfinity);

        // Alive while playing and for startLifetime seconds after Stop.
        public bool IsAlive(bool withChildren = true)
        {
            bool alive = false;
            Each(withChildren, p => alive |= p.playing || Time.time - p.stoppedAt < p.startLifetime);
            return alive;
        }

        void Each(bool withChildren, Action<ParticleSystem> f)
        {
            f(this);
            if (withChildren) Walk(transform, f);
        }

        static void Walk(Transform t, Action<ParticleSystem> f)
        {
            for (int i = 0; i < t.childCount; i++) {
                var child = t.GetChild(i);
                var ps = child.GetComponent<ParticleSystem>();
                if (ps != null) f(ps);
                Walk(child, f);
            }
        }
    }
}
