/*
 * Exposes presses of the login icon and the settings icon as parameterless events that other code
 * subscribes to. OnIconLogin and OnIconSet raise those events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SelfCreated.Scripts.View
{
    public class MineView : Assets.SelfCreated.Scripts.Framework.Core.View
    {
        public Button IconLoginButton;// 登录按键
        public Image UserIcon;// 用户头像
        public Text UserName;// 用户名称
        public Button IconSetButton;// 用户设置按键
        public event IconLoginDelegate IconLoginEvent;
        public event IconSetDelete IconSetEvent;
        /// <summary>
        /// 按键事件的委令
        /// </summary>
        public delegate void IconLoginDelegate();
        public delegate void IconSetDelete();
        public void OnIconLogin()
        {
            // Checking for null first means that a press before any listener has subscribed does
            // nothing instead of throwing a NullReferenceException.
            if (IconLoginEvent != null)
            {
                IconLoginEvent();
            }
        }
        public void OnIconSet()
        {
            if (IconSetEvent != null)
            {
                IconSetEvent();
            }
        }
     
        void Awake()
        {
        }
    }
}
