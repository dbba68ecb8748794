/*
 * Stages a win result. The player gear model is parented under chaildObj, and the enemy model
 * under parentObj at uniform scale size. After breakGearTime seconds the enemy model is blown
 * apart by an added explosion component, with a slow-motion phase of breakAfterSlowTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VGQuestAnimation : MonoBehaviour
{

	#region Serialize variables
	[SerializeField] float breakGearTime = 4f;
	[SerializeField] float breakAfterSlowTime = 0.8f;
	[SerializeField] GameObject parentObj;
	[SerializeField] GameObject chaildObj;
	[SerializeField] GameObject ExplosionObj;
	#endregion

	VGQuestPlayers _players;
	public List<List<string>> _questEnemy;
	List<string> _enemys;
	private GameObject _enemyModel;

	public void AnimationWin(TGear aPlayerGear, int _enemyGearID, int _enemyAttributeID, float size = 1){
		GameObject PlayerModel = SingletonBehaviour<ResourceMan>.i.GetGearModel(aPlayerGear, aPlayerGear._partsVariationArr);
		PlayerModel.transform.SetParent(chaildObj.transform);
		PlayerModel.transform.ResetLocalTransform();

		// The callback activates the enemy model and its root renderer, deactivates the child
		// named Body and shows the WheelBack and WheelFront children, so the Body is hidden while
		// both wheels stay visible.
		_enemyModel = SingletonBehaviour<ResourceMan>.i.GetGearModel(_enemyGearID, _enemyAttributeID, (GameObject go) => {
			go.SetActive(true);
			MeshRenderer mr = go.GetComponent<MeshRenderer>();
			if(mr != null){
				mr.enabled = true;
			}
			foreach(Transform child in go.transform){
				if(child.name == "Body"){
					child.GetComponent<MeshRenderer>().enabled = true;
					child.gameObject.SetActive(false);
				}
				if(child.name == "WheelBack"){
					child.GetComponent<MeshRenderer>().enabled = true;
					child.gameObject.SetActive(true);
				}
				if(child.name == "WheelFront"){
					child.GetComponent<MeshRenderer>().enabled = true;
					child.gameObject.SetActive(true);
				}
			}
		});
		_enemyModel.transform.SetParent(parentObj.transform);
		_enemyModel.transform.ResetLocalTransform();
		_enemyModel.transform.localScale = new Vector3(size, size, size);

		StartCoroutine(Break());
	}

	public IEnumerator Break()
	{
		yield return new WaitForSeconds(breakGearTime);

		// Explosion components are added only after the wait, so the enemy model stays whole for
		// the first breakGearTime seconds (4 by default).
		var e_obj = _enemyModel.AddComponent<Exploder.ExploderObject>();
		var e_objSlow = _enemyModel.AddComponent<Exploder.ExploderSlowMotion>();

		e_obj.Radius = 5f;
		e_obj.Force = 1f;
		e_obj.UseForceVector = true;
		e_obj.ForceVector = new Vector3(0, 10, 0);
		e_obj.TargetFragments = 30;
		e_objSlow.slowMotionTime = breakAfterSlowTime;
		e_obj.ExplodeObject(_enemyModel);
	}
}
