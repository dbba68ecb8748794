/*
 * Shows the maintenance screen message; SetMessage replaces the default text with the supplied
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaintenanceContent : MonoBehaviour
{
    public static MaintenanceContent i;
    [SerializeField]
    private GameObject goTextDefault;
    [SerializeField]
    private Text txtMessage;

    private void Start()
    {
        i = this;
    }

    public void SetMessage(string _message)
    {
        // A null or empty message leaves the default text showing.
        if (!_message.IsNullOrEmpty())
        {
            txtMessage.text = _message;
            goTextDefault.SetActive(false);
            txtMessage.gameObject.SetActive(true);
        }
    }
}
