/*
 * Implements a press-and-hold control. Press fires EventOnPress at once and starts a one-second
 * timer. Release stops that timer, so only a hold of a full second hides the color panel and
 * clears the avatar colors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ButtonColor : MonoBehaviour {
    private Coroutine coroutine;

    public GameObject PanelColorHandler;

    public UnityEvent EventOnPress;

    public void Press() {
        coroutine = StartCoroutine(PressCoroutine());
        EventOnPress.Invoke();
    }

    public void Release() {
        StopCoroutine(coroutine);
    }

    /// <summary>
    /// Runs for one second unless Release stops it first, and only then hides the panel and clears
    /// the colors.
    /// </summary>
    IEnumerator PressCoroutine() {
        yield return new WaitForSeconds(1);
        PanelColorHandler.SetActive(false);
        AvatarHandler.Instance.ClearColor();
    }
}
