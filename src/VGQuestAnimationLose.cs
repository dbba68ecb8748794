/*
 * Stages a loss result with the same setup as the win scene, parenting the player gear under
 * chaildObj and the scaled enemy under parentObj. After breakGearTime seconds it is the player
 * model that is blown apart, with a slow-motion phase of breakAfterSlowTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class VGQuestAnimationLose : MonoBehaviour {
	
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
	/// <summary>
	/// Stored in a field so that Break can attach the explosion components to the player model
	/// after the wait.
	/// </summary>
	private GameObject _playerModel;

	public void AnimationWin(TGear aPlayerGear, int _enemyGearID, int _enemyAttributeID, float size = 1){
		MonoBehaviourExtension.Log(this);
		_playerModel = SingletonBehaviour<ResourceMan>.i.GetGearModel(aPlayerGear, aPlayerGear._partsVariationArr);
		_playerModel.transform.SetParent(chaildObj.transform);
		_playerModel.transform.ResetLocalTransform();

		// Same enemy setup as the win scene: the model and its root renderer are activated, Body
		// is deactivated and both wheels are shown.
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

		// The enemy model is left whole; only the player model gets explosion components, added
		// once the wait ends.
		var e_obj = _playerModel.AddComponent<Exploder.ExploderObject>();
		var e_objSlow = _playerModel.AddComponent<Exploder.ExploderSlowMotion>();

		e_obj.Radius = 5f;
		e_obj.Force = 1f;
		e_obj.UseForceVector = true;
		e_obj.ForceVector = new Vector3(0, 10, 0);
		e_obj.TargetFragments = 30;
		e_objSlow.slowMotionTime = breakAfterSlowTime;
		e_obj.ExplodeObject(_playerModel);
	}
}
