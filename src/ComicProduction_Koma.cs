/*
 * Plays one panel's staged animation by walking a list of Containers, each a delay plus a
 * GameObject whose ComicProduction_Base components are started in turn. OpenAnimation and
 * CloseAnimation set the shared m_animationType and m_container fields, then run
 * AnimationCoroutine, which starts only the components whose own type matches. Only the last
 * matching component of the last container receives the caller's callback, so the callback fires
 * when that one finishes. CloseAll instead skips the close list at once, with no delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComicProduction_Koma : MonoBehaviour
{
    [System.Serializable]
    public class Container
    {
        public float m_interval;
        public GameObject m_comicProductionBase;
    }

    [SerializeField]
    public Container[] m_openAnimationContainer;

    [SerializeField]
    public Container[] m_closeAnimationContainer;

    /// <summary>
    /// AnimationCoroutine reads this field and m_container on every step, so both hold whatever the
    /// most recent OpenAnimation or CloseAnimation call set.
    /// </summary>
    private ComicProduction_Base.AnimationType m_animationType;

    private Container[] m_container;

    [Button("OpenAnimationButton")]

    public int openAnimationButton;

    public void OpenAnimationButton()
    {
        OpenAnimation();
    }

    public void OpenAnimation(System.Action callback = null)
    {
        m_animationType = ComicProduction_Base.AnimationType.Open;
        m_container = m_openAnimationContainer;
        StartCoroutine(AnimationCoroutine(callback));
    }

    [Button("CloseAnimationButton")]

    public int closeAnimationButton;

    public void CloseAnimationButton()
    {
        CloseAnimation();
    }

    public void CloseAnimation(System.Action callback = null)
    {
        m_animationType = ComicProduction_Base.AnimationType.Close;
        m_container = m_closeAnimationContainer;
        StartCoroutine(AnimationCoroutine(callback));
    }

    public IEnumerator AnimationCoroutine(System.Action callback)
    {
        for (int i = 0; i < m_container.Length; i++)
        {
            // A zero interval skips the yield, because WaitForSeconds(0) would still hold the loop
            // until the next frame.
            if (m_container[i].m_interval != 0.0f)
            {
                yield return new WaitForSeconds(m_container[i].m_interval);
            }

            // Components on the object whose m_animationType differs from the current one are left
            // out, so one object can carry both open and close effects.
            ComicProduction_Base[] bases = m_container[i].m_comicProductionBase.GetComponents<ComicProduction_Base>();
            List<ComicProduction_Base> baseList = new List<ComicProduction_Base>();

            for (int a = 0; a < bases.Length; a++)
            {
                if (bases[a].m_animationType == m_animationType)
                {
                    baseList.Add(bases[a]);
                }
            }

            for (int j = 0; j < baseList.Count; j++)
            {
                if (baseList[j].m_interval != 0.0f)
                {
                    yield return new WaitForSeconds(baseList[j].m_interval);
                }

                // Example: take containers A(0) and B(0.3), with B holding matching bases x(0) and
                // y(0.2). A's bases start at once; after 0.3 s x starts; after 0.2 s more y
                // starts, and y is the only one handed the callback.
                if (i == m_container.Length - 1 && j == baseList.Count - 1)
                {
                    baseList[j].Animation(() =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
                else
                {
                    baseList[j].Animation();
                }
            }
        }
        yield return null;
    }

    public void CloseAll(System.Action callback = null)
    {
        // Unlike AnimationCoroutine, this ignores every interval and calls Skip on each
        // Close-typed base within a single frame.
        for (int i = 0; i < m_closeAnimationContainer.Length; i++)
        {
            ComicProduction_Base[] bases = m_closeAnimationContainer[i].m_comicProductionBase.GetComponents<ComicProduction_Base>();
            List<ComicProduction_Base> baseList = new List<ComicProduction_Base>();

            for (int a = 0; a < bases.Length; a++)
            {
                if (bases[a].m_animationType == ComicProduction_Base.AnimationType.Close)
                {
                    baseList.Add(bases[a]);
                }
            }

            for (int j = 0; j < baseList.Count; j++)
            {
                if (i == m_closeAnimationContainer.Length - 1 && j == baseList.Count - 1)
                {
                    baseList[j].Skip(() =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
                else
                {
                    baseList[j].Skip();
                }
            }
        }
    }
}
