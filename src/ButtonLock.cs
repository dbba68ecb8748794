/*
 * Shows a button as locked or unlocked by comparing a required level with the current one. Awake
 * hides the button, the lock image, the lock text and the goHide objects, so none of them shows
 * until CheckLock runs. CheckLock first makes all of them active again and then hides whatever
 * does not fit the lock state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLock : MonoBehaviour
{
    [SerializeField]
    private Button btnTarget;

    [SerializeField]
    private Image GvgbtnTarget;

    [SerializeField]
    private Image imgLock;

    [SerializeField]
    private Text txtLock;

    [SerializeField]
    private GameObject[] goHide;
	void OnDestroy() {
		btnTarget = null;
		if(imgLock)
		{
			imgLock.sprite = null;
			imgLock= null;
		}
		txtLock = null;
		goHide = null;
	}
    private void Awake()
    {
        ObjEnable(false);
    }

    void ObjEnable(bool isEnable)
    {
        btnTarget.gameObject.SetActive(isEnable);
        foreach (var obj in goHide)
        {
            obj.SetActive(isEnable);
        }
        imgLock.gameObject.SetActive(isEnable);
        txtLock.gameObject.SetActive(isEnable);
    }

    public void CheckLock(int needLv, int nowLv)
    {
        ObjEnable(true);

        // ロック！
        if (needLv > nowLv)
        {
            btnTarget.interactable = false;

            if (GvgbtnTarget == null)
            { }
            else
            {
                btnTarget.interactable = false;
                GvgbtnTarget.gameObject.SetActive(false);
            }


            foreach (var obj in goHide)
            {
                obj.SetActive(false);
            }

            // In the locked branch the lock image and text stay active from ObjEnable(true), so
            // this label shows; needLv 10 gives "必要Lv10".
            txtLock.text = "必要Lv" + needLv;

            // ロックボタンは透明にする
            if(imgLock.gameObject.activeSelf)
            {

            btnTarget.enabled = false;
            }

        }

        // ロック解除
        else
        {
            foreach (var obj in goHide)
            {
                obj.SetActive(true);
            }
            // Unlocking undoes the locked branch and sets both interactable and enabled back to
            // true, because an earlier locked call may have cleared both.
            imgLock.gameObject.SetActive(false);
            txtLock.gameObject.SetActive(false);
            btnTarget.interactable = true;
            btnTarget.enabled = true;
            if (GvgbtnTarget != null)
            {
                GvgbtnTarget.gameObject.SetActive(true);
            }
        }
    }
}
