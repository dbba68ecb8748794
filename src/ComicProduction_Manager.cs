/*
 * Runs a paged comic. It holds the ordered ComicProduction_Page list and keeps m_currentPageNum
 * and the advance and back buttons in step with it. Initialize numbers the pages and closes all of
 * them instantly; AnimationStart then opens a chosen page. AdvancePage and BackPage close the
 * current page before opening the next one. CloseAll plays the close animation on every page that
 * is still active.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ComicProduction_Manager : MonoBehaviour
{
    Button m_pageAdvanceButton;
    Button m_pageBackButton;

    public string m_comicKey = "[漫画を特定するための文字列]";

    public bool m_allSkipButtonIsActive = true;

    public ComicProduction_Page[] m_pageList;

    public int m_currentPageNum;

    public bool m_isAnimation = false;

    public void Initialize(Button pageAdvanceButton, Button pageBackButton, System.Action callback)
    {
        for (int i = 0; i < m_pageList.Length; i++)
        {
            m_pageList[i].m_pageNum = i;
        }

        m_pageAdvanceButton = pageAdvanceButton;
        m_pageBackButton = pageBackButton;

        // tmpNum copies i so each lambda keeps its own index. The callback runs when the last
        // page's CloseAll calls back, which for a page with no close containers happens
        // immediately.
        for (int i = 0; i < m_pageList.Length; i++)
        {
            int tmpNum = i;
            m_pageList[tmpNum].CloseAll(() =>
            {
                if (tmpNum == m_pageList.Length - 1)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }

        if (!m_allSkipButtonIsActive)
        {
            ComicScenePresenter.Instance.DisableAllSkipButton();
        }
    }

    public void AdvancePage()
    {
        ChangePage(m_currentPageNum, m_currentPageNum + 1);
    }

    public void BackPage()
    {
        ChangePage(m_currentPageNum, m_currentPageNum - 1);
    }

    [ContextMenu("SetPageClass")]
    public void SetPageClass()
    {
        m_pageList = GetComponentsInChildren<ComicProduction_Page>();
    }

    [Button("AnimationStartButton")]

    public int animationStartButton;

    public void AnimationStartButton()
    {
        AnimationStart(0);
    }

    public void AnimationStart(int pageNum)
    {
        m_currentPageNum = pageNum;
        CheckButtonState();
        ChangePage(pageNum, pageNum);
    }

    private void ChangePage(int beforePageNum, int afterPageNum)
    {
        if (afterPageNum >= 0 && afterPageNum < m_pageList.Length)
        {
            if (beforePageNum != afterPageNum)
            {
                // m_currentPageNum and the buttons change only after the old page's CloseAll calls
                // back. The new page is then skipped closed before OpenAnimation, so it opens from
                // its closed state.
                m_pageList[beforePageNum].CloseAll(() =>
                {
                    m_currentPageNum = afterPageNum;
                    CheckButtonState();
                    m_pageList[afterPageNum].CloseAll(() =>
                    {
                        m_pageList[afterPageNum].OpenAnimation(() =>
                        {

                        });
                    });
                });
            }
            else
            {
                // When the before and after numbers are equal, as they are from AnimationStart,
                // the page opens without being closed first.
                m_pageList[afterPageNum].OpenAnimation(() =>
                {

                });
            }
        }
        else
        {
            // Example: with 3 pages and page 2 showing, AdvancePage calls ChangePage(2, 3); 3
            // fails the bounds check, so m_currentPageNum stays 2 and an error is logged.
            m_currentPageNum = beforePageNum;
            Debug.LogError("無効なページ番号です:" + beforePageNum);
        }
    }

    private void CheckButtonState()
    {
        // Page 0 shows advance and hides back. The last page shows back and leaves advance as it
        // was. Any page in between shows both. A single-page comic falls into the first branch.
        if (m_currentPageNum == 0)
        {
            m_pageAdvanceButton.gameObject.SetActive(true);
            m_pageBackButton.gameObject.SetActive(false);
        }
        else if (m_currentPageNum == m_pageList.Length - 1)
        {
            m_pageBackButton.gameObject.SetActive(true);
        }
        else
        {
            m_pageAdvanceButton.gameObject.SetActive(true);
            m_pageBackButton.gameObject.SetActive(true);
        }
    }

    public void CloseAll(System.Action callback)
    {
        // lastNum ends as the highest index of an active page, and the callback runs when that
        // page's close animation finishes. Inactive pages are not closed, which matches
        // Page.CloseAnimation ignoring them.
        int lastNum = 0;

        for (int i = 0; i < m_pageList.Length; i++)
        {
            if (m_pageList[i].gameObject.activeInHierarchy)
            {
                lastNum = i;
            }
        }

        for (int i = 0; i < m_pageList.Length; i++)
        {
            int tmpNum = i;
            if (m_pageList[tmpNum].gameObject.activeInHierarchy)
            {
                m_pageList[tmpNum].CloseAnimation(() =>
                {
                    if (tmpNum == lastNum)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            }
        }
    }
}
