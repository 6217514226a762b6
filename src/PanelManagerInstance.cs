/*
 * Keeps a static stack of opened secondary pages and one shared confirmation dialog.
 * ChangeSecondPage pushes a page and plays its DOTween forward; ReturnLastSecondPage plays the
 * current page backwards, drops it and makes the new top current. The dialog is looked up under
 * Canvas in Awake and again whenever a loaded scene has one, so ShowSingleDialoge and
 * HideSingleDialoge need that lookup to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class PanelManagerInstance : Manager {

    static int lastPageIndex;
    static List<GameObject> lastPage = new List<GameObject>();
    static GameObject currentPage { get; set; }
    static GameObject SingleDialoge;

    public static void ChangeSecondPage(GameObject UIPage) {
        lastPage.Add(UIPage);
        if (UIPage.GetComponent("DOTweenAnimation") != null) {
            UIPage.GetComponent<DOTweenAnimation>().DOPlayForward();
        }
        currentPage = UIPage;
        // Points at the newest entry, so after three pushes it is 2.
        lastPageIndex = lastPage.Count - 1;
    }
    public static void ReturnLastSecondPage() {
        if (currentPage != null && currentPage.GetComponent("DOTweenAnimation") != null) {
            currentPage.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }
        // When this empties the list, currentPage and lastPageIndex keep the removed page's
        // values.
        lastPage.Remove(currentPage);
        if (lastPage.Count > 0) {
            lastPageIndex = lastPage.Count - 1;
            currentPage = lastPage[lastPageIndex];
        }
    }
    public void ReturnFirstPage(Dictionary<string,GameObject> secondPages) {
        foreach (var item in secondPages) {
            // Plays each given page's tween backwards; the stack and currentPage are left
            // unchanged.
            item.Value.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }
    }
    public void HideSingleDialoge() {
        SingleDialoge.SetActive(false);
    }
    public void ShowSingleDialoge(string context,System.Action confirmButtonAction=null) {
        SingleDialoge.SetActive(true);
        SingleDialoge.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = context;
        // The listener of an earlier show is removed first, so only this show's action runs.
        SingleDialoge.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        // With no action a click only hides the dialog; with one, the action runs instead and the
        // dialog stays shown unless the action hides it.
        SingleDialoge.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(delegate () {
            if (confirmButtonAction==null) {
                HideSingleDialoge();
            }
            else {
                confirmButtonAction();
                // Clears the captured action, so later clicks on this same listener just hide the
                // dialog.
                confirmButtonAction = null;
            }
        });
    }

	// Use this for initialization
	void Awake () {
        SingleDialoge = GameObject.Find("Canvas/SingleDialogePanel");
        SingleDialoge.SetActive(false);
	}
	
    // Back in MainScene the kept manager takes the new scene's dialog; the scan scenes have none.
    void OnLevelWasLoaded () {
        if (GameObject.Find("Canvas/SingleDialogePanel") != null) {
            Awake();
        }
    }

	public void PlayerForward () {
		
	}
    public void PlayerBackwards() {

    }
}
