/*
 * Forwards a click to the parts type image at index number, passing that same index.
 */
using UnityEngine;

public class IconClick : MonoBehaviour
{
    [SerializeField]
    private GearUIManagment gear_ui_managment;

    public int number;

    public void OnClick()
    {
        gear_ui_managment.ui_sys_m_parts_type_image_[number].ClickPartsIconSecond(number);
    }
}
