/*
 * Whenever this object is enabled, its first child's text is reset to 0 and coloured normalColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeActionMoneyUIManager : MonoBehaviour
{
    public Color normalColor;
    void OnEnable()
    {
        Text text = gameObject.transform.GetChild(0).GetComponent<Text>();
        text.text = "0";
        text.color = normalColor;
    }
}
