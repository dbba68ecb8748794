/*
 * Animates a loading label by cycling it through zero to three trailing dots, one step every 0.5
 * s, so a full cycle takes 2 s; the loop has no exit and stops only when the coroutine does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingSceneTextEdit : MonoBehaviour
{
    public Text     _LoadingText;

    private float   _fColorAlpha;

    private bool    _fLag_G;

    void Start()
    {
        StartCoroutine( displayNowLoading() );
    }

    IEnumerator displayNowLoading()
    {
        while (true)
        {
            _LoadingText.text = "NOWLOADING";
            yield return new WaitForSeconds(0.5f);
            _LoadingText.text = "NOWLOADING.";
            yield return new WaitForSeconds(0.5f);
            _LoadingText.text = "NOWLOADING..";
            yield return new WaitForSeconds(0.5f);
            _LoadingText.text = "NOWLOADING...";
            yield return new WaitForSeconds(0.5f);
        }
    }
}
