/*
 * Builds a horizontal strip of poster images for one resource id. DiscriminateBill empties the
 * strip and its three sprite lists, then sends three resource-info requests (IMAGE, SHORT_IMAGE,
 * VERTICAL_IMAGE). Each request's callback goes to GetResourceImage. GetResourceImage starts a
 * coroutine for each listed file already present locally. SetMovieInfoImage then turns the loaded
 * texture into a sprite, clones the template that matches its type under the strip, and resizes
 * the strip from the three list counts. The requests and loads finish independently, so the order
 * of the children follows the order in which results arrive, not the order of the requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MiniWeChat;
using Assets.SelfCreated.Scripts.Utility;
using System.IO;
using Assets.SelfCreated.Scripts.Framework.Core;

public class CanScannerPosterPanel : MonoBehaviour
{
    /// <summary>
    /// Container the posters are parented to. It is looked up again on every DiscriminateBill call
    /// and used by SetMovieInfoImage, so DiscriminateBill must run before any image arrives.
    /// </summary>
    RectTransform HorizontalPanel;
    //成员List
    List<Sprite> HorizontalImageList_s = new List<Sprite>();
    /// <summary>
    /// These lists only count posters of each width for the strip size: HorizontalImageList_l takes
    /// type "1", HorizontalImageList_s type "2" and VerticalImageList_h type "3".
    /// </summary>
    List<Sprite> HorizontalImageList_l = new List<Sprite>();
    List<Sprite> VerticalImageList_h = new List<Sprite>();

    public void DiscriminateBill(string resourceId)
    {
        HorizontalPanel = transform.FindChild("HorizontalPanel/Panel").GetComponent<RectTransform>();
        // The children and the three lists are emptied together so that the width computed in
        // SetMovieInfoImage matches the posters actually shown.
        HorizontalPanel.ClearChild();
        VerticalImageList_h.Clear();
        HorizontalImageList_s.Clear();
        HorizontalImageList_l.Clear();
        // When the object is inactive nothing is requested and the strip stays empty.
        if (gameObject.activeSelf)
        {
            transform.FindChild("Colse").GetComponent<Button>().onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });

            Debug.Log(HorizontalPanel.name + "::::");
            GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.IMAGE, _jsonData =>
            {
                GetResourceImage(_jsonData);
            });

            GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.SHORT_IMAGE, _jsonData =>
            {
                GetResourceImage(_jsonData);
            });

            GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.VERTICAL_IMAGE, _jsonData =>
            {
                GetResourceImage(_jsonData);
            });
        }
    }


    public void GetResourceImage(object imageinfo)
    {
        // Round-trips the callback payload through JSON so it can be indexed as an array of
        // entries with "type" and "resourceurl" fields.
        LitJson.JsonData data = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(imageinfo));
        Util.Log("Count:" + data.Count);
        for (int i = 0; i < data.Count; i++)
        {
            string type = data[i]["type"].ToString();
            string resourceurl = data[i]["resourceurl"].ToString();
            string filename = Path.GetFileName(resourceurl);
            // The existence check uses the path under Util.DataPath, while the load uses the path
            // under Util.GetRelativePath(). Both paths share the sub-path from Util.GetFileEndPath
            // and the file name.
            string _dataPath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + filename;
            string _savefilePath = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + filename;

            Util.Log(resourceurl + "  +++>>  " + _savefilePath + "     " + File.Exists(_savefilePath + filename));
            // Entries whose file is not found locally are skipped, and nothing is downloaded here.
            if (File.Exists(_dataPath))
            {
                StartCoroutine(GetMovieImage(_savefilePath, type));
            }
        }
    }


    public IEnumerator GetMovieImage(string filePath, string _type)
    {
        // Waits for WWW to finish reading the file, then hands the texture and the entry's type
        // string to SetMovieInfoImage.
        WWW www = new WWW(filePath);
        yield return www;
        Texture2D Text2d = www.texture;
        SetMovieInfoImage(Text2d, _type);
    }


    void SetMovieInfoImage(Texture2D text2d, string _type)
    {
        Sprite mSprite = UISprite.TextureToSprite(text2d);
        Util.Log("Type>>>>" + _type);
        switch (_type)
        {
            case "1":
                HorizontalImageList_l.Add(mSprite);
                GameObject item_l = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_l").gameObject);
                item_l.transform.SetParent(HorizontalPanel);
                item_l.name = "Item_Billl_1";
                item_l.transform.localRotation = Quaternion.identity;
                item_l.transform.localScale = Vector3.one;
                item_l.gameObject.SetActive(true);
                item_l.transform.GetComponent<Image>().sprite = mSprite;
                break;

            case "2":
                HorizontalImageList_s.Add(mSprite);
                GameObject item_h = Instantiate(HorizontalPanel.parent.FindChild("Item_Bilh").gameObject);
                item_h.transform.SetParent(HorizontalPanel);
                item_h.name = "Item_Bilh_2";
                item_h.transform.localRotation = Quaternion.identity;
                item_h.transform.localScale = Vector3.one;
                item_h.gameObject.SetActive(true);
                item_h.transform.GetComponent<Image>().sprite = mSprite;
                break;

            case "3":
                VerticalImageList_h.Add(mSprite);
                GameObject item_s = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_s").gameObject);
                item_s.transform.SetParent(HorizontalPanel);
                item_s.name = "Item_Bills_3";
                item_s.transform.localRotation = Quaternion.identity;
                item_s.transform.localScale = Vector3.one;
                item_s.gameObject.SetActive(true);
                item_s.transform.GetComponent<Image>().sprite = mSprite;
                break;

            default:
                Debug.Log("没有这个图片 Type" + _type);
                break;
        }
        // The width is the sum of fixed per-type widths, and the height is fixed at 332. For
        // example, one type "3", two type "2" and one type "1" give 232 + 2*500 + 774 = 2006.
        // Unknown types join no list, so they add no width.
        HorizontalPanel.sizeDelta = new Vector2((VerticalImageList_h.Count * 232) + (HorizontalImageList_s.Count * 500) + (HorizontalImageList_l.Count * 774), 332);
    }
}
