/*
 * Empty MonoBehaviour that declares no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
    
public class PartsListScrollControl : MonoBehaviour
{
}
