/*
 * Keeps a static stack of UI contexts, each naming a UIType, and animates views as contexts are
 * pushed and popped. Push exits the top view and enters the new one, Pop exits the top and
 * re-enters the one beneath it, and both refresh the bottom bar and currentView. The singleton's
 * constructor pushes Mine, then Main, then any remembered Util.preView.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using System.Collections.Generic;
using UnityEngine;


namespace QuavaVan {
	public class  BaseContext {
		public UIType ViewType { get; private set; }

		public BaseContext(UIType viewType) {
			ViewType = viewType;
		}
	}

	public class ContextManager {
	    private static Stack<BaseContext> _contextStack = new Stack<BaseContext>();
		public static BaseContext currentView;


        public static string CurrentPanel;

        public static ContextManager Instance
        {
            get { return Singleton<ContextManager>.Instance; }
        }

        /// <summary>
        /// Private, so it runs through Singleton&lt;ContextManager&gt;.Create. The stack is static
        /// and outlives instances until ClearContext is called.
        /// </summary>
        private ContextManager()
        {
            Push(MinePanleContext.Instance);
            Push(MainPanleContext.Instance);
            if (Util.preView != null)
            {
                currentView = Util.preView;
                Push(currentView);
            }
        }

        public static void ClearContext()
        {
            _contextStack.Clear();
        }
        public void SetEnableBottomBar()
        {
            if (BottomBarPanleView.Instance != null)
            {
                BottomBarPanleView.Instance.SetBottomBarSprit();
            }
        }
        public void Push(BaseContext nextContext) {
            View cacheView = null;
            if (_contextStack.Count != 0) {
                var currentContext = _contextStack.Peek();
                cacheView = Singleton<UIManager>.Instance.GetSingleUI(currentContext.ViewType,false).GetComponent<View>();
                // Pushing the context already on top returns before any animation, comparing by
                // reference.
                if (currentContext == nextContext) {
                    return;
                }
                // Leaving the Mine context exits to the right, and leaving any other context exits
                // to the left.
                if (currentContext == MinePanleContext.Instance)
                    cacheView.OnRightExit();
                else
                    cacheView.OnLeftExit();
            }

            _contextStack.Push(nextContext);
            var view = Singleton<UIManager>.Instance.GetSingleUI(nextContext.ViewType,false).GetComponent<View>();
            view.gameObject.SetActive(true);
            view.SetAsLastSibling();
            view.OnRightEnter();
            currentView = nextContext;
            SetEnableBottomBar();
            // Mine, Main and Login are never stored as preView, so the constructor restores only
            // some other page.
            if (nextContext != MinePanleContext.Instance && nextContext != MainPanleContext.Instance&& nextContext!=LoginPanelContext.Instance)
                Util.preView = nextContext;
        }

        public void Pop() {
            if (_contextStack.Count != 0) {
                var currentContext = _contextStack.Peek();
                _contextStack.Pop();
                // This local shadows the static field, hence the qualified name below. If the
                // stack becomes empty, currentView stays the popped context.
                var currentView = Singleton<UIManager>.Instance.GetSingleUI(currentContext.ViewType,false).GetComponent<View>();
				currentView.OnRightExit();
                ContextManager.currentView = currentContext;
            }

            if (_contextStack.Count != 0) {
                var previousContext = _contextStack.Peek();
                var previousView = Singleton<UIManager>.Instance.GetSingleUI(previousContext.ViewType,false).GetComponent<View>();
				previousView.OnLeftEnter();
                ContextManager.currentView = previousContext;
            }
            SetEnableBottomBar();
        }

        /// <summary>
        /// Shows the share panel without touching the stack. IsUp pops it in and marks it current.
        /// Otherwise it pushes it down and marks Mine current.
        /// </summary>
        public void ShowShare(bool IsUp)
        {
            var view = Singleton<UIManager>.Instance.GetSingleUI(SharePanelContext.Instance.ViewType, IsUp).GetComponent<View>();
            view.gameObject.SetActive(true);
            view.SetAsLastSibling();
            if (IsUp)
            {
                ContextManager.currentView = SharePanelContext.Instance;
                view.OnDownPop();
            }
            else
            {
                ContextManager.currentView = MinePanleContext.Instance;
                view.OnDownPush();
            }


            SetEnableBottomBar();
        }
	}
}
