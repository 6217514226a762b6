/*
 * Reacts to Vuforia tracking changes for the trackable object it is attached to. When the target
 * is found, it enables every renderer and collider beneath it and points EnterPriseChangeComand at
 * the video player matching this trackable's name. That player and its camera are also handed to
 * BookFullScreen. When the target is lost, they are hidden unless
 * EnterPriseLoadController.isLoastShow is set, and EnterPriseChangeComand hides its scan object.
 * IsFound and LostTrackableName are static, so they reflect the latest event from any trackable.
 */
using UnityEngine;
using Vuforia;
using MiniWeChat;

namespace Vuforia
{
    /// <summary>
    /// 实现ImageTarget扫面识别功能，自定义符合项目的逻辑代码。
    /// </summary>
    public class EnterPriseTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
    {

        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;
        public static string FoundTrackableName;
        public static string LostTrackableName;
        BookFullScreen VideoPlayFullScreen;

        /// <summary>
        /// Each read searches the scene with FindObjectOfType and overwrites the cached field.
        /// </summary>
        private BookFullScreen m_videoPlayFullSceen
        {
            get
            {
                VideoPlayFullScreen = FindObjectOfType<BookFullScreen>();
                return VideoPlayFullScreen;
            }
        }
        #endregion // PRIVATE_MEMBER_VARIABLES
        /// <summary>
        /// 标识已经识别到 标识卡
        /// </summary>
        public static bool IsFound = false;

        #region UNTIY_MONOBEHAVIOUR_METHODS
        void Start()
        {
            // Registration happens only when a TrackableBehaviour sits on the same object, as it
            // does for trackables set up by EnterPriseLoadController.
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

        }

        #endregion // UNTIY_MONOBEHAVIOUR_METHODS



        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status, such as
            // NOT_FOUND, counts as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        #endregion // PUBLIC_METHODS



        #region PRIVATE_METHODS

        /// <summary>
        /// 识别标识卡成功
        /// </summary>
        private void OnTrackingFound()
        {
            IsFound = true;
            // Passing true also collects components on inactive children, so they are enabled too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);

            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
            // The trackable name selects the video player, so it must match the name
            // EnterPriseLoadController gives the object.
            UnitySingleton<EnterPriseChangeComand>.GetInstance().ChangeVideoAllInfo(BookPlayVideo.GetMediaPlayerCtrl(mTrackableBehaviour.TrackableName));
            //全屏播放：识别到的视频播放器和显示它的摄像机交给全屏组件
            BookFullScreen.MediaPlayerMgr = BookPlayVideo.mediaPlayer;
            // The camera may sit on an inactive child, which the true argument includes in the
            // search.
            BookFullScreen.VideoCamera = BookPlayVideo.mediaPlayer.GetComponentInChildren<Camera>(true);
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }

        /// <summary>
        /// 识别标识卡失败
        /// </summary>
        private void OnTrackingLost()
        {
            // With isLoastShow true the content stays visible after loss; only the flags and the
            // scan object are updated.
            IsFound = false;
            //识别还是有效
            if (!EnterPriseLoadController.isLoastShow)
            {
                Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
                foreach (Renderer component in rendererComponents)
                {
                    component.enabled = false;
                }

                Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
                foreach (Collider component in colliderComponents)
                {
                    component.enabled = false;
                }
            }

            LostTrackableName = mTrackableBehaviour.TrackableName;
            UnitySingleton<EnterPriseChangeComand>.GetInstance().HideScanGameObject();
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        /// <summary>
        /// When the object is destroyed, the lost path runs, hiding its content and clearing
        /// IsFound.
        /// </summary>
        void OnDestroy()
        {
            OnTrackingLost();
        }

        #endregion // PRIVATE_METHODS
    }
}
