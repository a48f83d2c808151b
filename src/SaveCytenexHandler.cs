/*
 * Captures the avatar from a RenderTexture as a 512 by 512 texture. ShareImage hands that texture
 * to ShareImageHandler; TakePicture saves it to the device gallery through NativeGallery. Saving
 * checks permission first and, once granted, briefly enables the screenshot camera plus the flash
 * and photo objects around the capture.
 */
using Root.DesignPatterns;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveCytenexHandler : SceneSingleton<SaveCytenexHandler>
{
    public RenderTexture RenderTexture;
    public GameObject FlashImage;
    public GameObject PhotoObject;
    public GameObject CameraScreenshot;

    public void TakePicture()
    {
        this.StartCoroutine(this.TakePictureCoroutine());
    }

    public void ShareImage()
    {
        Debug.Log("ShareImage");
        // Reads the render target into a new 512 by 512 texture, which is destroyed once the share
        // call returns.
        var img = RenderTexture.toTexture2D(512, 512);
        SceneSingleton<ShareImageHandler>.Instance.ShareScreenshotWithText(string.Empty, img);
        Destroy(img);

    }

    IEnumerator TakePictureCoroutine(Action<string> OnComplete = null)
    {
        // If permission has not been asked yet, it is requested and TakePicture starts a fresh
        // coroutine that checks again. A denied permission shows a message and asks again without
        // capturing.
        if (NativeGallery.CheckPermission() == NativeGallery.Permission.ShouldAsk)
        {
            NativeGallery.RequestPermission();
            this.TakePicture();
        }
        else if (NativeGallery.CheckPermission() == NativeGallery.Permission.Denied)
        {
            SceneSingleton<GameManager>.Instance.SetInfoMessage("Permission nécessaire pour sauvegarder l'image");
            NativeGallery.RequestPermission();
        }
        else if (NativeGallery.CheckPermission() == NativeGallery.Permission.Granted)
        {
            CameraScreenshot.SetActive(true);
            // The camera gets 0.2 s plus an end-of-frame wait so the RenderTexture holds a
            // rendered frame before it is read.
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForEndOfFrame();

            FlashImage.SetActive(true);
            PhotoObject.SetActive(true);

            Texture2D tex2D = RenderTexture.toTexture2D(512, 512);
            // The same timestamp names the saved file and the value passed to OnComplete, so both
            // refer to one image.
            string timeStamp = System.DateTime.Now.ToString("yyyMMddHHmmss");
            NativeGallery.SaveImageToGallery(tex2D, "Cytenex", "Cytenex-" + timeStamp, (string error) =>
            {
                if (error != null)
                {
                    Debug.LogError("Save failed : " + error);
                    return;
                }
                SceneSingleton<GameManager>.Instance.SetInfoMessage("Cytenex enregistré dans la galerie");
                Debug.Log("Save ok :D : Cytenex - " + timeStamp);
            });
            Destroy(tex2D);

            // Keeps the camera on for one second before turning it off; FlashImage and PhotoObject
            // are not switched off here.
            yield return new WaitForSeconds(1f);

            CameraScreenshot.SetActive(false);

            OnComplete?.Invoke("Cytenex-" + timeStamp);
        }
    }
}
