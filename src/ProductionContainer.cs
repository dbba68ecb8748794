/*
 * Inspector settings for one section of the gacha performance: interval, skip, tap and no-skip
 * flags, a GachaSeType, and the ProductionGroup to play. It has no behaviour of its own.
 */
using UnityEngine;

public class ProductionContainer : MonoBehaviour
{
    [SerializeField] public float m_interval = 0f;
    [SerializeField] public bool m_skipSection = false;
    [SerializeField] public bool m_tapSection = false;
    [SerializeField] public bool m_canNotSkip = false;
    [SerializeField] public GachaPerformanceScenePresenter.GachaSeType m_seType = GachaPerformanceScenePresenter.GachaSeType.none;
    [SerializeField] public ProductionGroup m_productionGroup = null;
    [SerializeField] public string m_description = "詳細";


}
