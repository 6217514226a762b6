using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar under the home and mine pages: home, MyShow and mine. The button of the current page
/// shows its selected sprite; on every other page the bar is hidden.
/// </summary>
public class BottomBarPanleView : MonoBehaviour
{
    public static BottomBarPanleView Instance;

    public Button HomeButton;
    public Button MyShowButton;
    public Button MineButton;
    public Sprite HomeSprite;
    public Sprite HomeSelectedSprite;
    public Sprite MineSprite;
    public Sprite MineSelectedSprite;

    void Awake()
    {
        Instance = this;
        HomeButton.onClick.AddListener(ReturnMainPanle);
        MyShowButton.onClick.AddListener(() => { ContextManager.Instance.Push(MyShowPanelContext.Instance); });
        MineButton.onClick.AddListener(() => { ContextManager.Instance.Push(MinePanleContext.Instance); });
    }

    /// <summary>
    /// Brings the home page on top (pushing it, as the mine page's home button does).
    /// </summary>
    public void ReturnMainPanle()
    {
        ContextManager.Instance.Push(MainPanleContext.Instance);
    }

    /// <summary>
    /// Called by ContextManager after each change of page.
    /// </summary>
    public void SetBottomBarSprit()
    {
        bool isHome = ContextManager.currentView == MainPanleContext.Instance;
        bool isMine = ContextManager.currentView == MinePanleContext.Instance;
        gameObject.SetActive(isHome || isMine);
        if (!isHome && !isMine)
        {
            return;
        }
        // Pages are moved to the front when pushed; the bar stays over them.
        transform.SetAsLastSibling();
        HomeButton.GetComponent<Image>().sprite = isHome ? HomeSelectedSprite : HomeSprite;
        MineButton.GetComponent<Image>().sprite = isMine ? MineSelectedSprite : MineSprite;
    }
}
