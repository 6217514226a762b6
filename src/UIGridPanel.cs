using UnityEngine;
using UnityEngine.UI;

public static class UIGridPanel
{
    /// <summary>
    /// Makes a grid as tall as its active rows, so the scroll view around it reaches the last one.
    /// </summary>
    public static void UpdateHeight(GameObject gridParent)
    {
        GridLayoutGroup grid = gridParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = gridParent.GetComponent<RectTransform>();
        if (grid == null || rect == null)
        {
            return;
        }
        int count = 0;
        foreach (Transform child in gridParent.transform)
        {
            if (child.gameObject.activeSelf)
            {
                count++;
            }
        }
        int columns = Mathf.Max(1, (int)((rect.rect.width + grid.spacing.x) / (grid.cellSize.x + grid.spacing.x)));
        int rows = (count + columns - 1) / columns;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, rows * (grid.cellSize.y + grid.spacing.y));
    }
}
