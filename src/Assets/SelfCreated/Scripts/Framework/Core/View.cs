using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.SelfCreated.Scripts.Framework.Core
{
    /// <summary>
    /// A page that ContextManager moves. An enter shows the page and calls its Complete hook one
    /// frame later, so the page's Start has run and the pusher has handed over its data; an exit
    /// hides the page and calls its Complete hook one frame later too, as at the end of an exit
    /// tween, so a page passed through at once (Mine under Main at the start) still gets its Start. A page with a ScrollRect on its
    /// own object gets that scroll's drag begin and end.
    /// </summary>
    public class View : ViewBase, IBeginDragHandler, IEndDragHandler
    {
        public void SetAsLastSibling()
        {
            transform.SetAsLastSibling();
        }

        public virtual void OnRightEnter()
        {
            Enter(OnRightEnterComplete);
        }

        public virtual void OnLeftEnter()
        {
            Enter(OnLeftEnterComplete);
        }

        public virtual void OnRightExit()
        {
            Exit(OnRightExitComplete);
        }

        public virtual void OnLeftExit()
        {
            Exit(OnLeftExitComplete);
        }

        /// <summary>
        /// Pops the share panel up from the bottom.
        /// </summary>
        public virtual void OnDownPop()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Pushes the share panel back down.
        /// </summary>
        public virtual void OnDownPush()
        {
            gameObject.SetActive(false);
        }

        public virtual void OnRightEnterComplete()
        {
        }

        public virtual void OnLeftEnterComplete()
        {
        }

        public virtual void OnRightExitComplete()
        {
        }

        public virtual void OnLeftExitComplete()
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public virtual void OnValueChange(Vector2 value)
        {
        }

        public virtual void MouseOnClick(bool onDouble)
        {
        }

        private Coroutine exit;

        private void Enter(Action complete)
        {
            // Entering again before an exit ended keeps the page up.
            if (exit != null)
            {
                StopCoroutine(exit);
                exit = null;
            }
            gameObject.SetActive(true);
            // Hiding the page before the next frame stops this, so a page that left at once gets
            // no enter Complete.
            StartCoroutine(CompleteNextFrame(complete));
        }

        private IEnumerator CompleteNextFrame(Action complete)
        {
            yield return null;
            complete();
        }

        private void Exit(Action complete)
        {
            exit = gameObject.activeInHierarchy ? StartCoroutine(HideNextFrame(complete)) : null;
            if (exit == null)
            {
                gameObject.SetActive(false);
                complete();
            }
        }

        private IEnumerator HideNextFrame(Action complete)
        {
            yield return null;
            exit = null;
            gameObject.SetActive(false);
            complete();
        }
    }
}
