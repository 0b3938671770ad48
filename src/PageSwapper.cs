using UnityEngine;

/// <summary>
/// Shows one page at a time, starting with the first.
/// </summary>
public class PageSwapper : MonoBehaviour
{
    public GameObject[] pages;

    private int current;

    void Awake()
    {
        ShowPage(0);
    }

    /// <summary>
    /// Stays on the last page.
    /// </summary>
    public void Next()
    {
        if (!OnLastPage()) ShowPage(current + 1);
    }

    /// <summary>
    /// Stays on the first page.
    /// </summary>
    public void Previous()
    {
        if (!OnFirstPage()) ShowPage(current - 1);
    }

    public bool OnFirstPage()
    {
        return current <= 0;
    }

    public bool OnLastPage()
    {
        return pages == null || current >= pages.Length - 1;
    }

    void ShowPage(int index)
    {
        current = index;
        if (pages == null) return;

        for (int i = 0; i < pages.Length; i++)
        {
            if (pages[i] != null) pages[i].SetActive(i == current);
        }
    }
}
