/*
 * Slides the gear production panel in and out with DOTween. SetImage shows the picked sprite,
 * activates the object two levels above the image and starts Tween. Tween moves the close button,
 * image, status and production to their open X positions, then moves each dropdowns child to X 0,
 * starting each 0.01 s after the previous one. CloseButton starts Tween2, which moves the same
 * elements to their closed X positions.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GearProduction : MonoBehaviour
{
    public GameObject gear;

    public GameObject closeButton;

    public GameObject pickUpGearImage;

    public GameObject status;

    public GameObject dropDowns;

    GameObject[] dropDown;

    public GameObject production;

    public Sprite sprite;

    public void SetImage()
    {
        pickUpGearImage.GetComponent<Image>().sprite = sprite;
        pickUpGearImage.transform.parent.parent.gameObject.SetActive(true);

        StartCoroutine(Tween());
    }

    IEnumerator Tween()
    {
        closeButton.GetComponent<RectTransform>().DOLocalMoveX(190f, 0.3f);

        pickUpGearImage.GetComponent<RectTransform>().DOLocalMoveX(-120f, 0.3f);

        status.GetComponent<RectTransform>().DOLocalMoveX(130f, 0.3f);

        production.GetComponent<RectTransform>().DOLocalMoveX(180f, 0.3f);

        // The child array is rebuilt on each run, so dropdowns added or removed since the last run
        // are picked up.
        dropDown = new GameObject[dropDowns.transform.childCount];

        for (int i = 0; i < dropDown.Length; i++)
        {

            dropDown[i] = dropDowns.transform.GetChild(i).gameObject;

            dropDown[i].GetComponent<RectTransform>().DOLocalMoveX(0f, 0.3f);

            yield return new WaitForSeconds(0.01f);
        }
    }

    public void CloseButton()
    {
        StartCoroutine(Tween2());
    }

    IEnumerator Tween2()
    {
        closeButton.GetComponent<RectTransform>().DOLocalMoveX(660f, 0.3f);

        pickUpGearImage.GetComponent<RectTransform>().DOLocalMoveX(-430f, 0.3f);

        status.GetComponent<RectTransform>().DOLocalMoveX(600f, 0.3f);

        production.GetComponent<RectTransform>().DOLocalMoveX(360f, 0.3f);

        dropDown = new GameObject[dropDowns.transform.childCount];

        for (int i = 0; i < dropDown.Length; i++)
        {

            dropDown[i] = dropDowns.transform.GetChild(i).gameObject;

            dropDown[i].GetComponent<RectTransform>().DOLocalMoveX(500f, 0.3f);

            // The last child gets a second move to the same X carrying the completion callback.
            // That callback deactivates the object two levels above the close button. With no
            // children, no callback is attached and that object stays active.
            if (i == dropDown.Length - 1)
            {
                dropDown[i].GetComponent<RectTransform>().DOLocalMoveX(500f, 0.3f).OnComplete(() => 
                {
                    closeButton.transform.parent.parent.gameObject.SetActive(false);
                });
            }

            yield return new WaitForSeconds(0.01f);
        }
    }
}
