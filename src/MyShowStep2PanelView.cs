/*
 * Lets the user pick one effect from four category tabs, preview its video and then move on. Start
 * registers the tabs and thumbnail panels and requests each category's effect list from the
 * server. InitEffectButtons clones one toggle-bearing button for each live effect and stores its
 * id, name and video address in object names. Clicking a thumbnail checks its toggle and plays the
 * video in a preview panel. Next reads the checked toggle back, saves the effect id and video
 * address to PlayerPrefs, and pushes the step 3 context.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using BestHTTP;
using System;
using LitJson;
using QuavaVan;
using Assets.SelfCreated.Scripts.Framework.Interfaces;

public class MyShowStep2PanelView : Assets.SelfCreated.Scripts.Framework.Core.View {

    public TabButton LoveButton;//爱情特效
    public TabButton GaoXiaoButton;//搞笑特效
    public TabButton JieRiButton;//节日特效
    public TabButton ZhuFuButton;//祝福特效
    public GameObject LoveSuoluetuPanel;//爱情缩略图界面
    public GameObject GaoXiaoSuoluetuPanel;//搞笑缩略图界面
    public GameObject JieRiSuoluetuPanel;//节日缩略图界面
    public GameObject ZhuFuSuoluetuPanel;//祝福缩略图界面

    /// <summary>
    /// Start fills this list with the four panels and TabButtons with the four tabs, in matching
    /// order. ChangeSprite walks TabButtons so that only the chosen tab shows its highlight sprite.
    /// </summary>
    public List<GameObject> SuoluetuPanels = new List<GameObject>();
    public List<TabButton> TabButtons = new List<TabButton>();
    public Text DongHuaName;

    //动画预览界面相关
    public GameObject DonghuaYuLanPanel;//动画预览界面
    public List<UnityEngine.UI.Button> SuoluetuButtons = new List<UnityEngine.UI.Button>();

    private void Start()
    {
        SuoluetuPanels.Add(LoveSuoluetuPanel);
        SuoluetuPanels.Add(GaoXiaoSuoluetuPanel);
        SuoluetuPanels.Add(JieRiSuoluetuPanel);
        SuoluetuPanels.Add(ZhuFuSuoluetuPanel);

        TabButtons.Add(LoveButton);
        TabButtons.Add(GaoXiaoButton);
        TabButtons.Add(JieRiButton);
        TabButtons.Add(ZhuFuButton);

        // The first tab is shown highlighted at start. All four categories are requested at once,
        // and each category's buttons appear whenever its response arrives.
        ChangeSprite(LoveButton);//默认开始为爱情图片
        DonghuaYuLanPanel.SetActive(false);
        InitEffectButtons("1",AiQingButtonParent);
        InitEffectButtons("2", GaoXiaoButtonParent);
        InitEffectButtons("3", JieRiButtonParent);
        InitEffectButtons("4", ZhuFuButtonParent);
        ChangeSuoluetu(LoveSuoluetuPanel);
    }

    public void InitEffectButtons(string Type,Transform ButtonParent)
    {
        NetworkManagerInstance.SendGetEffectList(Type, (obj) =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            JsonData effectDataJson = JsonMapper.ToObject(response.DataAsText);
            string code = effectDataJson["code"].ToString();
            string msg = effectDataJson["msg"].ToString();
            object data = effectDataJson["data"];
            // Only code "000000" builds buttons; any other code, and its msg, is ignored.
            switch (code)
            {
                case "000000":
                    JsonData effectDataArray = JsonMapper.ToObject(JsonMapper.ToJson(data));
                    for (int i = 0; i < effectDataArray.Count; i++)
                    {
                        JsonData effect = JsonMapper.ToObject(JsonMapper.ToJson(effectDataArray[i]));
                        string sceneName = effect["scenename"].ToString();
                        string sceneId = effect["sceneid"].ToString();
                        string imageUrl = effect["sceneimg"].ToString().Trim();
                        if(!imageUrl.Contains("http://"))
                        {
                            imageUrl = ServerAPI.Url + imageUrl;
                        }
                        string videoUrl = effect["scenevideo"].ToString().Trim();
                        if (!videoUrl.Contains("http://"))
                        {
                            videoUrl = ServerAPI.Url + videoUrl;
                        }
                        int isdelete = int.Parse(effect["isdelete"].ToString());
                        // Only entries whose isdelete is 0 get a button. int.Parse throws if the
                        // field is not a whole number.
                        if (isdelete == 0)
                        {
                            GameObject btn = Instantiate(ButtonPrefab);
                            btn.transform.SetParent(ButtonParent, false);
                            // The name starts with the scene id. GetSelcetedEffect reads it back
                            // as the first two characters, and SuoluetuButtonOnClick strips those
                            // characters for the display name. The first child's name carries the
                            // video address for later reads.
                            btn.transform.name = sceneId + sceneName;
                            btn.transform.GetChild(0).name = videoUrl;
                            // All buttons share this object's ToggleGroup, so checking one
                            // thumbnail unchecks the others.
                            btn.GetComponentInChildren<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
                            // The thumbnail image arrives later in its own callback; until then
                            // the button keeps the prefab's sprite.
                            NetworkManagerInstance.SendGetType(imageUrl, null,(tex) =>
                            {
                                HTTPResponse resTex = (HTTPResponse)tex.Body;
                                btn.GetComponent<Image>().sprite = UISprite.TextureToSprite(resTex.DataAsTexture2D);
                            }, null);
                            btn.GetComponent<Button>().onClick.AddListener(delegate ()
                            {
                                SuoluetuButtonOnClick(btn.GetComponent<Button>());
                            });
                        }
                    }
                    break;
                default:
                    break;
            }
        }, null);
    }

    public string GifUrl;
    public RawImage GifYuLanImage;//预览界面的动态图
    public Texture2D GifYuLanZhanweiTu;

    /// <summary>
    /// 缩略图按钮点击
    /// </summary>
    /// <param name="button"></param>
    public void SuoluetuButtonOnClick(Button button)
    {
        button.gameObject.transform.GetComponentInChildren<Toggle>().isOn = true;
        GifUrl = button.gameObject.transform.GetChild(0).name;
        DonghuaYuLanPanel.SetActive(true);//弹出动画预览界面
        isLoading = true;
        // For example, a button named "07Snow" shows "Snow" here, while GetSelcetedEffect returns
        // "07".
        DongHuaName.text = button.name.Substring(2);
        GifYuLanImage.gameObject.GetComponent<MediaPlayerCtrl>().m_bLoop = true;
        GifYuLanImage.gameObject.GetComponent<MediaPlayerCtrl>().OnVideoFirstFrameReady += VideoReady;
        // The video loads from the address kept in the first child's name and loops.
        // CloseYuLanPanel later puts the placeholder texture back and hides the panel.
        GifYuLanImage.gameObject.GetComponent<MediaPlayerCtrl>().Load(GifUrl);
        GifYuLanImage.gameObject.GetComponent<MediaPlayerCtrl>().Play();
    }

    void VideoReady()
    {

    }

    public string GetSelcetedEffect()
    {
        // Returns the id part of the first checked toggle's parent name. It returns an empty
        // string when no toggle is checked, and NextButtonOnClick stores that as is.
        Toggle[] toggles = gameObject.GetComponentsInChildren<Toggle>();
        foreach (var toggle in toggles)
        {
            if (toggle.isOn == true)
            {
                return toggle.transform.parent.name.Substring(0, 2);
            }
        }
        return string.Empty;
    }

    public string GetSelcetedEffectVideo()
    {
        Toggle[] toggles = gameObject.GetComponentsInChildren<Toggle>();
        foreach (var toggle in toggles)
        {
            if (toggle.isOn == true)
            {
                // Uses the same search as GetSelcetedEffect but returns the video address stored
                // as the first child's name.
                return toggle.transform.parent.GetChild(0).name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 关闭动画预览界面
    /// </summary>
    public void CloseYuLanPanel()
    {
        DongHuaName.text = string.Empty;
        GifUrl = string.Empty;
        // The toggles are left untouched, so the selection survives closing the preview.
        GifYuLanImage.texture = GifYuLanZhanweiTu;
        DonghuaYuLanPanel.SetActive(false);
    }

    public void LastButtonOnClick()
    {
        CloseYuLanPanel();
        Singleton<ContextManager>.Instance.Push(MyShowStep1_2PanelContext.Instance);
    }

    public void NextButtonOnClick()
    {
        CloseYuLanPanel();
        // Both values are written and saved before the next context is pushed.
        PlayerPrefs.SetString(PlayerPrefsEnum.MyShowEffect.ToString(), GetSelcetedEffect());
        PlayerPrefs.SetString(PlayerPrefsEnum.EffectVideoUrl.ToString(), GetSelcetedEffectVideo());
        PlayerPrefs.Save();
        Singleton<ContextManager>.Instance.Push(MyShowStep3PanelContext.Instance);
    }

    public void LoveButtonClick()
    {
        ChangeSprite(LoveButton);
        ChangeSuoluetu(LoveSuoluetuPanel);
    }
    public void GaoXiaoButtonClick()
    {
        ChangeSprite(GaoXiaoButton);
        ChangeSuoluetu(GaoXiaoSuoluetuPanel);
    }
    public void JieRiButtonClick()
    {
        ChangeSprite(JieRiButton);
        ChangeSuoluetu(JieRiSuoluetuPanel);
    }
    public void ZhuFuButtonClick()
    {
        ChangeSprite(ZhuFuButton);
        ChangeSuoluetu(ZhuFuSuoluetuPanel);
    }

    public void ChangeSuoluetu(GameObject mubiao)
    {
        // Moving the chosen thumbnail panel last draws it above the other three. The preview panel
        // is then moved after it so that it stays on top.
        mubiao.transform.SetAsLastSibling();
        DonghuaYuLanPanel.transform.SetAsLastSibling();
    }

    public void ChangeSprite(TabButton mubiao)
    {
        foreach (var item in TabButtons)
        {
            if (item != mubiao)
            {
                item.Button.gameObject.GetComponent<Image>().sprite = item.NormalSprite;
            }
            else
            {
                item.Button.gameObject.GetComponent<Image>().sprite = item.HighlightSprite;
            }
        }
    }

    /// <summary>
    /// Serializable so that each tab's button and its two sprites can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class TabButton
    {
        public GameObject Button;
        public Sprite NormalSprite;
        public Sprite HighlightSprite;
    }

    //图片请求,加载
    public Transform AiQingButtonParent;
    public Transform GaoXiaoButtonParent;
    public Transform JieRiButtonParent;
    public Transform ZhuFuButtonParent;
    public GameObject ButtonPrefab;
    private bool isLoading = false;
}
