/*
 * Holds the folder id and customisation type shared by both group data assets, and loads a sprite
 * from Resources into a UI Image through a coroutine run on the caller's MonoBehaviour, then calls
 * the completion action.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class baseGroupCustomisationData : ScriptableObject
{
    public int FolderId;
    public CustomisationType CustomisationType;
    public bool FocusUpOrDown;
    private Image imageToSetAtLoad;

    public void LoadUrl(MonoBehaviour mono, ref Image imageToSetAtLoad, string url, System.Action OnComplete)
    {
        // The target is kept in a field, so the callback sets the image passed by the most recent
        // call.
        this.imageToSetAtLoad = imageToSetAtLoad;
        // An empty url shows the "Parts/null" sprite at once, but the coroutine still runs and
        // OnComplete still fires.
        if(string.IsNullOrEmpty(url))
            imageToSetAtLoad.sprite = Resources.Load<Sprite>("Parts/null");
        mono.StartCoroutine(LoadUrl(url, (res) =>
        {
            // A failed load leaves the current sprite in place.
            if (res != null)
                SetImage(res, this.imageToSetAtLoad);
            OnComplete();
        }));
    }

    void SetImage(Sprite sprite, Image imageToSetAtLoadHere)
    {
        if(imageToSetAtLoadHere!=null)imageToSetAtLoadHere.sprite = sprite;
    }

    private IEnumerator LoadUrl(string url, System.Action<Sprite> action)
    {
        var res = Resources.Load<Sprite>(url);
        yield return res;
        action(res);
    }
}
