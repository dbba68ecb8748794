/*
 * Plays an AudioSource at SE volume each time its object is enabled. Instances share one
 * registered controller per object name, so unless canOverlap is set, a sound that is still
 * playing is not restarted.
 */
using System.Collections.Generic;
using UnityEngine;


public class EffSeController : MonoBehaviour
{
	[SerializeField]
	AudioSource		_AS;

	int			_Hash;
	bool			_Playing;

	public bool		canOverlap;
	
	static Dictionary<int, EffSeController>	_EffSeControllerDic = new Dictionary<int, EffSeController>();

	public void Init()
	{
		if (_AS == null)
		{
			_AS = GetComponent<AudioSource>();
		}
		if (_AS)
		{
			_AS.playOnAwake = false;
		}
	}
	
	void Awake()
	{
		if (_AS)
		{
			_AS.volume = ConfigInfo.GetSeVolume();
			_Hash = name.GetHashCode();
		}
	}

	void OnEnable()
	{
		if (!_AS)
		{
			return;
		}
		if (!_EffSeControllerDic.ContainsKey(_Hash))
		{
			_EffSeControllerDic.Add(_Hash, this);
		}
		// The first instance registered under a name plays on behalf of later instances with that
		// name.
		var registered = _EffSeControllerDic[_Hash];
		if (registered._AS.isPlaying && !canOverlap)
		{
			return;
		}
		registered._AS.Play();
	}
	
	void OnDestroy()
	{
		if (!_AS)
		{
			return;
		}
		_EffSeControllerDic.Remove(_Hash);
	}
}
