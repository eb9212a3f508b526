// Stands in for DOTween (DG.Tweening): DOMoveY moves the transform's position.y to the end value
// over the given time, a step each frame.
using System;
using PlayFab.Internal;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float startValue = target.position.y;
            float elapsed = 0f;
            Later.Every(() =>
            {
                if (target == null)
                {
                    return false;
                }
                elapsed += Time.deltaTime;
                float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
                float y = startValue + (endValue - startValue) * t;
                Vector3 position = target.position;
                target.position = new Vector3(position.x, snapping ? (float)Math.Round(y) : y, position.z);
                return t < 1f;
            });
        }
    }
}
