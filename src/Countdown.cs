/*
 * Sets the countdown's TextMeshPro text on request.
 */
using TMPro;
using UnityEngine;

public sealed class Countdown : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void SetText(string value)
    {
        text.SetText(value);
    }
}
