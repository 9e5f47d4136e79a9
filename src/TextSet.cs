/*
 * Copies a given string into the assigned UI Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSet : MonoBehaviour
{
    public Text m_text;
    public void SetText(string newText)
    {
        m_text.text = newText;
    }
}
