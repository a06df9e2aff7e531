using System.Collections;
using TMPro;
using UnityEngine;

public sealed class LevelUpToast : MonoBehaviour
{
    public TransitionGroup group;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public float showTime = 1.5f;

    private Coroutine hideCoroutine;

    public void Show(string victimName, int exp)
    {
        nameText.SetText(victimName);
        levelText.SetText("+" + exp);
        group.Show();

        // A new kill restarts the timer.
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
        hideCoroutine = StartCoroutine(HideLater());
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(showTime);
        group.Hide();
    }
}
