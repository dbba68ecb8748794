/*
 * Exposes the invite search popup's input field to other code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class InviteSearchPopupContents : MonoBehaviour
{
	public InputField _inputField;
}
