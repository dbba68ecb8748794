/*
 * Editor helper that, through inspector buttons, moves this object to a stored world position or
 * rotates it to stored Euler angles.
 */
using UnityEngine;


public class SetWorldPos : MonoBehaviour
{
    [SerializeField] Vector3 m_worldPos;
    //エディタでsetPos変数のエディタボタンを表示させ SetPos()を実行できるようにする
    [Button("SetPos")]
    public int setPos;

    [SerializeField] Vector3 m_rotation;
    [Button("SetRotation")]
    public int setRotation;

    public void SetPos()
    {
        transform.position = m_worldPos;
    }

    public void SetRotation()
    {
        transform.rotation = Quaternion.Euler(m_rotation);
    }

}
