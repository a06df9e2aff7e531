/*
 * Shows a name after a TextMeshPro sprite named by region, for example "<sprite name=us> Player".
 */
using TMPro;
using UnityEngine;

public sealed class NameTag : MonoBehaviour
{
    public TextMeshPro textMeshPro;

    public void SetName(string region, string name)
    {
        textMeshPro.SetText("<sprite name=" + region + "> " + name);
    }
}
