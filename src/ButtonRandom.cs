/*
 * Implements a press-and-hold control: holding for one second removes every avatar part and shows
 * an info message, while releasing earlier stops the pending coroutine.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ButtonRandom : MonoBehaviour {
    Coroutine coroutine;

    public void Press() {
        coroutine = StartCoroutine(PressCoroutine());
    }

    public void Release() {
        StopCoroutine(coroutine);
    }

    IEnumerator PressCoroutine() {
        yield return new WaitForSeconds(1);
        GameManager.Instance.RemoveAll();
        GameManager.Instance.SetInfoMessage("Nouveau cytenex");
    }
}
