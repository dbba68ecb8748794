/*
 * Runs one comic page by playing its ComicProduction_Koma panels in order from two lists, each
 * entry a delay plus a panel. OpenAnimation activates the page and starts the panels one after
 * another. CloseAnimation plays the close list and deactivates the page once its last panel has
 * finished closing. CloseAll skips everything closed with no waits. On open, the page also sets
 * the scene's advance and back buttons from its two flags and refreshes the text of its select
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComicProduction_Page : MonoBehaviour
{
    [System.Serializable]
    public class Container
    {
        public float m_interval;
        public ComicProduction_Koma m_koma;
    }

    [SerializeField]
    public Container[] m_openContainer;

    [SerializeField]
    public Container[] m_closeContainer;

    [SerializeField]
    ComicProduction_SelectButton[] m_selectButton;

    public string m_pageKey = "[ページを特定するための文字列]";

    /// <summary>
    /// Starts at -1 and is set by ComicProduction_Manager.Initialize to this page's index in the
    /// manager's list.
    /// </summary>
    public int m_pageNum = -1;

    //最初と最後のページだけ見る番号を無効化するのに使用
    public bool m_isPageAdvanceButtonDisable;
    public bool m_isPageBackButtonDisable;

    [Button("OpenAnimationButton")]
    public int openAnimationButton;

    public void OpenAnimationButton()
    {
        OpenAnimation();
    }

    public void OpenAnimation(System.Action callback = null)
    {
        // The page is activated first because a coroutine cannot be started on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StartCoroutine(OpenAnimationCoroutine(callback));
    }

    [Button("CloseAnimationButton")]
    public int closeAnimationButton;

    public void CloseAnimationButton()
    {
        CloseAnimation();
    }

    public void CloseAnimation(System.Action callback = null)
    {
        // An inactive page is left alone and its callback is dropped;
        // ComicProduction_Manager.CloseAll matches this by waiting only for active pages.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CloseAnimationCoroutine(callback));
        }
    }

    public IEnumerator OpenAnimationCoroutine(System.Action callback)
    {
        // The advance button is always set from its flag, but the back button is only ever turned
        // off here, so a page without that flag keeps whatever back state the manager set.
        ComicScenePresenter.Instance.SetAdvanceButton(!m_isPageAdvanceButtonDisable);
        if (m_isPageBackButtonDisable)
        {
            ComicScenePresenter.Instance.SetBackButton(!m_isPageBackButtonDisable);
        }

        for (int i = 0; i < m_selectButton.Length; i++)
        {
            m_selectButton[i].SetButtonText();
        }

        for (int i = 0; i < m_openContainer.Length; i++)
        {
            // This waits even when the interval is 0, so each panel starts at least one frame
            // after the one before it.
            yield return new WaitForSeconds(m_openContainer[i].m_interval);

            // The callback follows only the last panel's open, not all of them; an empty list
            // calls back straight away below.
            if (i == m_openContainer.Length - 1)
            {
                m_openContainer[i].m_koma.OpenAnimation(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                m_openContainer[i].m_koma.OpenAnimation();
            }
        }

        if (m_openContainer.Length == 0)
        {
            if (callback != null)
            {
                callback();
            }
        }
        yield return null;
    }

    public IEnumerator CloseAnimationCoroutine(System.Action callback)
    {
        for (int i = 0; i < m_closeContainer.Length; i++)
        {
            yield return new WaitForSeconds(m_closeContainer[i].m_interval);

            if (i == m_closeContainer.Length - 1)
            {
                m_closeContainer[i].m_koma.CloseAnimation(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }

                    // The page is deactivated after the callback runs, and only once the last
                    // panel has finished closing.
                    gameObject.SetActive(false);
                });
            }
            else
            {
                m_closeContainer[i].m_koma.CloseAnimation();
            }
        }

        if (m_closeContainer.Length == 0)
        {
            if (callback != null)
            {
                callback();
            }

            gameObject.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Deactivates the page at once, then skips every panel to closed with no delays; a page with no
    /// panels calls back at once, so a callback that opens it again finds it closed.
    /// </summary>
    public void CloseAll(System.Action callback = null)
    {
        gameObject.SetActive(false);
        for (int i = 0; i < m_closeContainer.Length; i++)
        {
            if (i == m_closeContainer.Length - 1)
            {
                m_closeContainer[i].m_koma.CloseAll(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                m_closeContainer[i].m_koma.CloseAll();
            }
        }

        if (m_closeContainer.Length == 0)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
