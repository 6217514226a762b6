/*
 * Lists movie names as cloned buttons in a content area sized to fit them. A click is routed back
 * by matching the clicked button to its position among the content's children.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Utility;

public class ChooseVideoPanel : MonoBehaviour
{
    public void SetmovieButton(List<string> moiveNameList, List<string> moiveUrlList = null)
    {

        // Old buttons are cleared even when the panel is inactive, but the list is only rebuilt
        // while it is active.
        GameObject Content = transform.FindChild("Panel/Panel").gameObject;
        Content.transform.ClearChild();
        if (gameObject.activeSelf)
        {
            gameObject.transform.FindChild("Colse").GetComponent<Button>().onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });

            for (int i = 0; i < moiveNameList.Count; i++)
            {
                GameObject ItemBtn = Instantiate(Content.transform.parent.FindChild("Button").gameObject);
                ItemBtn.transform.SetParent(Content.transform);
                ItemBtn.gameObject.SetActive(true);
                ItemBtn.name = "Button_" + i;
                ItemBtn.transform.localRotation = Quaternion.identity;
                ItemBtn.transform.localScale = Vector3.one;
                ItemBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                // ItemBtn is declared inside the loop, so each listener captures its own button.
                // Capturing i instead would give every listener the same final value.
                ItemBtn.GetComponent<Button>().onClick.AddListener(() => { OnVideoClick(ItemBtn); });
                ItemBtn.transform.FindChild("Text").GetComponent<Text>().text = moiveNameList[i];

            }
            // The height fits all rows as count times (cell height + spacing). For example, 5
            // names with a cell of 80 and spacing of 10 give 450. The width is fixed at 540.
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(540, moiveNameList.Count * (Content.GetComponent<GridLayoutGroup>().cellSize.y + Content.GetComponent<GridLayoutGroup>().spacing.y));
        }
    }

    private void OnVideoClick(GameObject btchange)
    {
        Transform Content = transform.FindChild("Panel/Panel").transform;
        for (int i = 0; i < Content.childCount; i++)
        {
            // Buttons are named "Button_" plus their index, so a name match finds the clicked
            // button and passes its child position to ChangeVideo.
            if (Content.GetChild(i).name == btchange.name)
            {
                ChangeVideo(i);
            }
        }
    }

    private void ChangeVideo(int count)
    {

    }
}
