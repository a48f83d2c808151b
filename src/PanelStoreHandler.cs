/*
 * Each time the store panel is enabled, marks every pack already flagged as bought in PlayerPrefs:
 * it disables the button, tints it green and changes its label. Button n and Text n pair with
 * inappId n, and packs not yet bought are left unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelStoreHandler : MonoBehaviour
{
    public TextMeshProUGUI Text1;
    public TextMeshProUGUI Text2;
    public TextMeshProUGUI Text3;
    public TextMeshProUGUI Text4;
    public Image Button1;
    public Image Button2;
    public Image Button3;
    public Image Button4;
    private void OnEnable()
    {
        if (PlayerPrefs.GetInt(InAppManager.inappId, 0) == 1)
        {
            Button1.GetComponent<Button>().interactable = false;
            Button1.color = Color.green;
            Text1.text = "Acheté";
        }

        if (PlayerPrefs.GetInt(InAppManager.inappId2, 0) == 1)
        {
            Button2.GetComponent<Button>().interactable = false;
            Button2.color = Color.green;
            Text2.text = "Acheté";
        }

        if (PlayerPrefs.GetInt(InAppManager.inappId3, 0) == 1)
        {
            Button3.GetComponent<Button>().interactable = false;
            Button3.color = Color.green;
            Text3.text = "Acheté";
        }
        if (PlayerPrefs.GetInt(InAppManager.inappId4, 0) == 1)
        {
            Button4.GetComponent<Button>().interactable = false;
            Button4.color = Color.green;
            Text4.text = "Acheté";
        }
    }
}
