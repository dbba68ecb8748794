/*
 * When LoadData runs, sets the sky material on this object's MeshRenderer: a fixed sky id in the
 * tutorial, otherwise the current stage's background_id.
 */
using UnityEngine;

public class VGQuestSky : MonoBehaviour
{
    public Material Sky;
    public DB.Master.m_quest _questData;

    void OnDestroy()
    {
        Sky = null;
    }

    void Start () {
		
	}

    public void LoadData()
    {
        if (VGQuestTPSManager._tutorial)
        {
            Sky = ResourceMan.i.GetSkyMaterial(73);
            GetComponent<MeshRenderer>().material = Sky;
        }
        else
        {
            Sky = ResourceMan.i.GetSkyMaterial(VGQuestTPSManager.i._questStage.background_id);
            GetComponent<MeshRenderer>().material = Sky;
        }
    }
}
