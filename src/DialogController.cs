/*
 * Types a message into the dialog text one character every textSpeed seconds, shows it for the
 * given length, then hides the box and clears the text. The ienumerating flag allows only one
 * message to run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{

    public Image dialogBox;
    public Text dialogBoxText;
    bool ienumerating;

    private void OnValidate()
    {
        if (!dialogBoxText)
        {
            Debug.LogWarning("Dialog Controller is missing refrences!");
        }
    }
    /// <summary>
    /// Returns false and drops the message if one is already being shown.
    /// </summary>
    public bool CallDialogText(string message, float length, float textSpeed = 0.05f)
    {
        if (!ienumerating) {
            StartCoroutine(SetDialogText(message, length, textSpeed));
            return true;
        } else {
            return false;
        }
    }
    public IEnumerator SetDialogText(string message, float activeLength, float textSpeed = 0.05f)
    {
        if (ienumerating) {
            yield break;
        }
        ienumerating = true;

        dialogBoxText.text = "";
        // The box is optional; only the text reference is required.
        if (dialogBox)
        {
            dialogBox.gameObject.SetActive(true);
        }
        for (int i = 0; i < message.Length; i++)
        {
            dialogBoxText.text += message[i];
            yield return new WaitForSeconds(textSpeed);
        }

        yield return new WaitForSeconds(activeLength);
        if (dialogBox)
        {
            dialogBox.gameObject.SetActive(false);
        }

        dialogBoxText.text = "";
        ienumerating = false;
    }

}
