/*
 * At start, sets the particle renderer's sorting order to the nearest Canvas above this object
 * plus _Diff, then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticleSortOrderOffset : MonoBehaviour
{
    public int _Diff;
    private Canvas _Parent;

    void Start()
    {
        _Parent = transform.parent.GetComponentInParent<Canvas>();
        gameObject.GetComponent<ParticleSystemRenderer>().sortingOrder = _Parent.sortingOrder + _Diff;
        gameObject.SetActive(false);
    }
}
