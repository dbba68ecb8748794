/*
 * Builds a ComicProduction_Koma's open and close lists from the names of every descendant of its
 * GameObject, then removes itself. Each descendant becomes one open container whose delay depends
 * on keywords in its name. Every descendant not named ComicProduction_Button also has its slide,
 * scale or fade component replaced with one chosen by name. The close list is the open list
 * reversed, with every delay set to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComicProduction_KomaSetter : MonoBehaviour
{
    [Button("SetKoma")]

    public int setKoma;

    public void SetKoma()
    {
        ComicProduction_Koma koma = GetComponent<ComicProduction_Koma>();

        // Passing true includes inactive descendants at every depth, and the result also contains
        // this object's own Transform, which the loop below drops.
        Transform[] transforms = GetComponentsInChildren<Transform>(true);

        List<Transform> transformList = new List<Transform>();

        foreach (Transform t in transforms)
        {
            if (t != transform)
                transformList.Add(t);
        }

        ComicProduction_Koma.Container[] cs = new ComicProduction_Koma.Container[transformList.Count];
        ComicProduction_Koma.Container[] cs2 = new ComicProduction_Koma.Container[transformList.Count];

        int intervalNum = 0;


        // Index 0 always keeps the default delay of 0 whatever its name. Later entries get 0.3 for
        // 背景, 0.3 for the first 吹き出し and 0.2 for each later one, 0.2 for 擬音, 0.5 for
        // ComicProduction_Button, and 0 for anything else. Example: 背景, 吹き出し, 吹き出し,
        // ComicProduction_Button give 0, 0.3, 0.2, 0.5.
        for (int i = 0; i < transformList.Count; i++)
        {
            ComicProduction_Koma.Container c = new ComicProduction_Koma.Container();

            if (transformList[i].name.Contains("背景") && i != 0)
            {
                c.m_interval = 0.3f;
            }
            else if (transformList[i].name.Contains("吹き出し") && i != 0)
            {
                if (intervalNum == 0)
                {
                    c.m_interval = 0.3f;
                    intervalNum++;
                }
                else
                {
                    c.m_interval = 0.2f;
                }
            }
            else if (transformList[i].name.Contains("擬音") && i != 0)
            {
                c.m_interval = 0.2f;
            }
            else if (transformList[i].name.Contains("ComicProduction_Button") && i != 0)
            {
                c.m_interval = 0.5f;
            }
            c.m_comicProductionBase = transformList[i].gameObject;

            cs[i] = c;

            if (!transformList[i].name.Contains("ComicProduction_Button"))
            {
                // Existing SlideIn, ScaleUpDown and FadeInOut components are removed first, so
                // running the setter again replaces the earlier effect instead of stacking a
                // second one.
                ComicProduction_SlideIn slideIn = transformList[i].gameObject.GetComponent<ComicProduction_SlideIn>();
                if (slideIn)
                {
                    DestroyImmediate(slideIn);
                }

                ComicProduction_ScaleUpDown scale = transformList[i].gameObject.GetComponent<ComicProduction_ScaleUpDown>();
                if (scale)
                {
                    DestroyImmediate(scale);
                }

                ComicProduction_FadeInOut fade = transformList[i].gameObject.GetComponent<ComicProduction_FadeInOut>();
                if (fade)
                {
                    DestroyImmediate(fade);
                }

                // 擬音 is tested first, so a name containing both 擬音 and 吹き出し gets ScaleUpDown. A
                // 吹き出し name also needs 四角形 or 針 to get an effect of its own, and anything left
                // over gets an upward SlideIn.
                if (transformList[i].name.Contains("擬音"))
                {
                    transformList[i].gameObject.AddComponent<ComicProduction_ScaleUpDown>();

                }
                else if (transformList[i].name.Contains("四角形") && transformList[i].name.Contains("吹き出し"))
                {
                    transformList[i].gameObject.AddComponent<ComicProduction_FadeInOut>();
                }
                else if (transformList[i].name.Contains("針") && transformList[i].name.Contains("吹き出し"))
                {
                    transformList[i].gameObject.AddComponent<ComicProduction_ScaleUpDown>();
                }
                else
                {
                    slideIn = transformList[i].gameObject.AddComponent<ComicProduction_SlideIn>();
                    slideIn.m_moveType = ComicProduction_SlideIn.MoveType.Up;
                }
            }
        }

        // Example: open order A, B, C becomes close order C, B, A, each with a delay of 0 and
        // pointing at the same GameObjects.
        for (int i = cs.Length - 1; i >= 0; i--)
        {
            ComicProduction_Koma.Container c = new ComicProduction_Koma.Container();

            c.m_comicProductionBase = cs[i].m_comicProductionBase;

            c.m_interval = 0.0f;

            cs2[cs2.Length - 1 - i] = c;
        }

        koma.m_openAnimationContainer = cs;
        koma.m_closeAnimationContainer = cs2;
        // Removing itself straight away means the setter does its work once per AddComponent,
        // which is how ComicProduction_PageSetter uses it.
        DestroyImmediate(this);
    }

}
