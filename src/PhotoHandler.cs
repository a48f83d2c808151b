/*
 * Keeps the object at its parent's origin by zeroing its local position on wake, enable and
 * disable.
 */
using UnityEngine;

public class PhotoHandler : MonoBehaviour

{
    private void Awake()
    {
       
            transform.localPosition = Vector3.zero;
    }

    private void OnEnable()
    {
        transform.localPosition = Vector3.zero;
    }

    private void OnDisable()
    {
        transform.localPosition = Vector3.zero;
    }
}
