/*
 * Toggles game sound on and off from a settings button. It mutes the audio source on the Game
 * object, swaps the button's sprite and label, and saves the choice under the SOUND preference.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIManager : MonoBehaviour
{
    public Color onColor;
    public Color offColor;
    public Sprite onSprite;
    public Sprite offSprite;

    private bool isSoundOn = true;
    private GameObject soundButton;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GameObject.Find("Game").GetComponent<AudioSource>();
        // Child 1 is the sound button; its own child 1 holds the ON or OFF label.
        soundButton = gameObject.transform.GetChild(1).gameObject;
        // With no saved SOUND key nothing is applied, so the audio source and button stay as set
        // up in the scene. A saved 1 turns sound on; any other value turns it off.
        if (PlayerPrefs.HasKey("SOUND"))
        {
            if (PlayerPrefs.GetInt("SOUND") == 1)
            {
                isSoundOn = true;
                SetAudioOn();
            }
            else
            {
                isSoundOn = false;
                SetAudioOff();
            }
        }
    }

    public void AudioButtonClick()
    {
        if (isSoundOn)
        {
            SetAudioOff();
        }
        else
        {
            SetAudioOn();
        }
    }

    void SetAudioOn()
    {
        isSoundOn = true;
        audioSource.mute = false;
        soundButton.GetComponent<Image>().sprite = onSprite;
        soundButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "ON";
        soundButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = onColor;
        PlayerPrefs.SetInt("SOUND", 1);
    }

    void SetAudioOff()
    {
        isSoundOn = false;
        audioSource.mute = true;
        soundButton.GetComponent<Image>().sprite = offSprite;
        soundButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "OFF";
        soundButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = offColor;
        PlayerPrefs.SetInt("SOUND", 0);
    }
}
