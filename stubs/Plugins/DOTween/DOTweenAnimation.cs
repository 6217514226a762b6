// Replacement for DOTween Pro's DOTweenAnimation: a component that plays one tween on its object, forward and backward.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these five types exist here. DOTween Pro also offers rotation, colour, text, punch and
    /// shake animations, among others.
    /// </summary>
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Component target;           // null: this object (its Transform, or its CanvasGroup / Graphic for Fade)
        public float duration = 1, delay;
        public bool isRelative, autoPlay = true, autoKill = true;
        public Vector3 endValueV3;         // Move, LocalMove, Scale
        public float endValueFloat;        // Fade
        [System.NonSerialized] Tween tween;

        void Start()
        {
            if (autoPlay) CreateTween();
        }

        public void DOPlayForward()
        {
            if (CreateTween()) tween.Play(false);
        }

        public void DOPlayBackwards()
        {
            if (CreateTween()) tween.Play(true);
        }

        public void DORewind()
        {
            if (CreateTween()) tween.Rewind();
        }

        /// Makes the tween once (paused unless autoPlay); false when there is nothing to play.
        bool CreateTween()
        {
            if (tween != null) return tween.active;
            var go = target != null ? target.gameObject : gameObject;
            var tr = go.transform;
            Vector3 from = Vector3.zero, to = Vector3.zero;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    tween = new Tweener(tr, duration, () => { from = tr.position; to = isRelative ? from + endValueV3 : endValueV3; },
                        p => tr.position = Vector3.Lerp(from, to, p));
                    break;
                case DOTweenAnimationType.LocalMove:
                    tween = new Tweener(tr, duration, () => { from = tr.localPosition; to = isRelative ? from + endValueV3 : endValueV3; },
                        p => tr.localPosition = Vector3.Lerp(from, to, p));
                    break;
                case DOTweenAnimationType.Scale:
                    tween = new Tweener(tr, duration, () => { from = tr.localScale; to = isRelative ? from + endValueV3 : endValueV3; },
                        p => tr.localScale = Vector3.Lerp(from, to, p));
                    break;
                // Only a CanvasGroup or a Graphic can fade here. With neither, no tween is made
                // and every play call does nothing, whereas DOTween Pro can also fade sprites and
                // renderers.
                case DOTweenAnimationType.Fade:
                    var group = go.GetComponent<CanvasGroup>();
                    var graphic = go.GetComponent<Graphic>();
                    if (group != null)
                        tween = new Tweener(group, duration, () => from.x = group.alpha,
                            p => group.alpha = Mathf.Lerp(from.x, isRelative ? from.x + endValueFloat : endValueFloat, p));
                    else if (graphic != null)
                        tween = new Tweener(graphic, duration, () => from.x = graphic.color.a, p =>
                        {
                            var c = graphic.color;
                            c.a = Mathf.Lerp(from.x, isRelative ? from.x + endValueFloat : endValueFloat, p);
                            graphic.color = c;
                        });
                    break;
            }
            if (tween == null) return false;
            tween.delay = delay;
            tween.autoKill = autoKill;
            tween.isPlaying = autoPlay;
            return true;
        }
    }
}
