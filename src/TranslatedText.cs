/*
 * Keeps the text the TextMeshProUGUI had at Awake in originalText, while SetText replaces what is
 * displayed.
 */
using UnityEngine;
using TMPro;

public class TranslatedText : MonoBehaviour {
    [HideInInspector] public string originalText;

    private TextMeshProUGUI text;

    private void Awake() {
        text = GetComponent<TextMeshProUGUI>();
        originalText = text.text;
    }

    public void SetText(string t) {
        text.text = t;
    }
}
