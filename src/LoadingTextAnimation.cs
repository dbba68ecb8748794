/*
 * Makes a set of text elements hop in turn. Each one is offset by _pos in world space for 0.1 s
 * and then put back, and after every pass the loop waits 1 s before starting again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTextAnimation : MonoBehaviour {

    public Text[] _text;

    public Vector3 _pos;

    public void Awake() {
        StartCoroutine(UpdateText());
    }

    private IEnumerator UpdateText() {

        while (true) {

            for (int i = 0; i < _text.Length; i++) {

                _text[i].transform.position += new Vector3(_pos.x, _pos.y, _pos.z);
                yield return new WaitForSeconds(0.1f);
                _text[i].transform.position -= new Vector3(_pos.x, _pos.y, _pos.z);
            }
            yield return new WaitForSeconds(1f);
        }
    }

}
