/*
 * Shows a loading screen while the scene at build index 1 loads asynchronously, filling a progress
 * bar and cycling a "Loading" label through zero to three dots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
    public float dotAnimationInterval;

    private Image progrssBarFill;
    private TextMeshProUGUI text;
    private int dots;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        progrssBarFill = GameObject.Find("Fill").GetComponent<Image>();
        text = GameObject.Find("LoadingText").GetComponent<TextMeshProUGUI>();
        dots = 1;
        StartCoroutine(LoadGameAsync());
    }

    IEnumerator LoadGameAsync()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(1);

        while (!operation.isDone)
        {
            // Unity reports load progress only up to 0.9 before activation, so dividing by 0.9
            // maps that range to a full bar; a progress of 0.45 fills it halfway.
            float progress = Mathf.Clamp01(operation.progress / .9f);
            progrssBarFill.fillAmount = progress;
            yield return null;
        }
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the dot timer advances in
        // fixed increments.
        timer += Time.deltaTime;

        if(timer >= dotAnimationInterval)
        {
            // Because dots starts at 1, the first label shown has one dot.
            switch (dots)
            {
                case 0:
                    text.text = "Loading";
                    dots = 1;
                    break;
                case 1:
                    text.text = "Loading.";
                    dots = 2;
                    break;
                case 2:
                    text.text = "Loading..";
                    dots = 3;
                    break;
                case 3:
                    text.text = "Loading...";
                    dots = 0;
                    break;
            }

            timer = 0;
        }
    }
}
