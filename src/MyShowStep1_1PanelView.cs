/*
 * Button handlers for choosing a photo. The album and camera buttons pass control to the Android
 * side through UnityPlugin, and the return button pops the current context off ContextManager.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using QuavaVan;

/// <summary>
/// 选识别图：从相册选或拍照，选好后 UnityPlugin.PhotoPicked 打开 MyShowStep1_2PanelView
/// </summary>
public class MyShowStep1_1PanelView : View
{
    //相册按钮
    public void PickPhotoButtonOnClick()
    {
        // Asks for at most one photo and lets the user take a picture from inside the album.
        UnityPlugin.Instance.OpenAlbum(1, true);
    }

    //拍照按钮
    public void PhotoButtonOnClick()
    {
        UnityPlugin.Instance.ShowPhoto();
    }

    //返回按钮
    public void ReturnButtonOnClick()
    {
        ContextManager.Instance.Pop();
    }
}
