/*
 * Plays click sounds through the object's single AudioSource; each call swaps the clip and calls
 * Play, which restarts playback and cuts off any earlier sound.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip buttonClickSound;
    public AudioClip editingGridClickSound;

    private AudioSource audioSource;

    private void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    public void ButtonClick()
    {
        audioSource.clip = buttonClickSound;
        audioSource.Play();
    }

    public void EditingGridClick()
    {
        audioSource.clip = editingGridClickSound;
        audioSource.Play();
    }
}
