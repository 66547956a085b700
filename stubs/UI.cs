// Stand-ins for Unity UI's Image (UnityEngine.UI) and TextMesh Pro's text (TMPro): the text a
// label shows, and the alpha an image shows while it cross-fades. Nothing is drawn.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        private float from = 1f;
        private float to = 1f;
        private double start;
        private float duration;
        private bool unscaled;

        private double clock => unscaled ? Time.unscaledClock : Time.scaledClock;

        /// <summary>
        /// The alpha the screen shows now.
        /// </summary>
        public float alpha => duration <= 0f ? to : from + (to - from) * (float)Math.Clamp((clock - start) / duration, 0.0, 1.0);

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            from = this.alpha;
            to = alpha;
            this.duration = duration;
            unscaled = ignoreTimeScale;
            start = clock;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}
