/*
 * On destruction, removes this GameObject from the ResourceMan Spine collection stored under _Key.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoveSpineOnDestroy : MonoBehaviour
{
	public string _Key;
    private void OnDestroy()
    {
        // The nested checks skip the removal when the singleton, the Spine dictionary or the key
        // is absent.
        if(SingletonBehaviour<ResourceMan>.i != null)
            if(SingletonBehaviour<ResourceMan>.i._SpineDic != null)
                if(SingletonBehaviour<ResourceMan>.i._SpineDic.ContainsKey(_Key))
				SingletonBehaviour<ResourceMan>.i._SpineDic[_Key].Remove(gameObject);
    }
}
