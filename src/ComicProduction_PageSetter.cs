/*
 * Fills a ComicProduction_Page's open and close lists from every ComicProduction_Koma below it,
 * inactive ones included, after running ComicProduction_KomaSetter on each panel. Because it runs
 * in edit mode and destroys itself at the end of Update, it does this once each time it is added.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ComicProduction_PageSetter : MonoBehaviour
{
    void Update()
    {
        ComicProduction_Koma[] komas = GetComponentsInChildren<ComicProduction_Koma>(true);

        ComicProduction_Page.Container[] cs = new ComicProduction_Page.Container[komas.Length];
        ComicProduction_Page.Container[] cs2 = new ComicProduction_Page.Container[komas.Length];
                for(int i = 0; i < komas.Length; i++)
                {
                    komas[i].gameObject.AddComponent<ComicProduction_KomaSetter>().SetKoma();
                    ComicProduction_Page.Container c = new ComicProduction_Page.Container();

                    // Example: three panels get open delays of 0, 0.5 and 0.5, and close in
                    // reverse order with a delay of 0.
                    if (i == 0)
                    {
                        c.m_interval = 0.0f;
                    }
                    else
                    {
                        c.m_interval = 0.5f;
                    }

                    c.m_koma = komas[i];

                    cs[i] = c;
                }

        for (int i = cs.Length - 1; i >= 0; i--)
        {
            ComicProduction_Page.Container c = new ComicProduction_Page.Container();

            c.m_interval = 0.0f;
            c.m_koma = cs[i].m_koma;

            cs2[cs2.Length - 1 - i] = c;
        }

        ComicProduction_Page comicProduction_Page  = GetComponent<ComicProduction_Page>();
        comicProduction_Page.m_openContainer = cs;
        comicProduction_Page.m_closeContainer = cs2;
        DestroyImmediate(this);
    }

}
