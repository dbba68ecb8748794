/*
 * On destruction, removes this GameObject from the ResourceMan model collection stored under _Key.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoveModelOnDestroy : MonoBehaviour
{
	public string _Key;
    private void OnDestroy()
    {
        // The nested checks skip the removal when the singleton, the dictionary or the key is
        // absent.
        if(SingletonBehaviour<ResourceMan>.i != null)
            if(SingletonBehaviour<ResourceMan>.i._ModelDic != null)
                if(SingletonBehaviour<ResourceMan>.i._ModelDic.ContainsKey(_Key))
				SingletonBehaviour<ResourceMan>.i._ModelDic[_Key].Remove(gameObject);
    }
}
