using UnityEngine;

/// <summary>
/// Production step that calls AnimationStop on the referenced ProductionGroup, both when it plays
/// and when it is skipped.
/// </summary>
public class OpeningProduction_Stopper : ProductionBase
{
    [SerializeField]
    ProductionGroup m_productionGroup;

    public override void Initialize()
	{
		base.Initialize();
    }

    public override void Animation(System.Action callback = null)
	{
		base.Animation();

        m_productionGroup.AnimationStop();
    }

    public override void Skip()
	{
		base.Skip();

        m_productionGroup.AnimationStop();
    }
}
