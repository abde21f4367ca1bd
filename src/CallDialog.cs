using UnityEngine;

/// <summary>
/// Plays a sound, and hands a message that is not empty to the dialog box, which drops it while
/// another message shows.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CallDialog : MonoBehaviour {
    public static CallDialog get;
    public UIController uiController;
    AudioSource audioSource;

    void Awake() {
        get = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void Dialog(AudioClip clip, string message = "", float length = 0, float textSpeed = 0.05f) {
        audioSource.PlayOneShot(clip);
        if (!string.IsNullOrEmpty(message)) {
            uiController.dialogController.CallDialogText(message, length, textSpeed);
        }
    }
}
