using UnityEngine;

/// <summary>
/// The GvG field: the two teams of gears, the camera and its look target, and the base's model.
/// </summary>
public class GvGFieldManager : MonoBehaviour
{
    public static GvGFieldManager Instance;

    public GvGGearTeam _selfTeam;
    public GvGGearTeam _enemyTeam;
    public GvGCamera_LookTarget _cameraLookTarget;
    public GvGCameraManager _fieldCameraManager;
    public GameObject _base3DModelPrefab;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
