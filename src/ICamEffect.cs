/// <summary>
/// An effect the battle camera can follow: VGQuestEffectMgr hands it the camera manager for one shot.
/// </summary>
public interface ICamEffect
{
    VGQuestCameraMgr CamMgr { get; set; }
}
