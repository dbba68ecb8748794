/*
 * Declares an empty MonoBehaviour with no fields, methods or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompositeConfirmation : MonoBehaviour
{
}
