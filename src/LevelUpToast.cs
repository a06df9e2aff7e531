using ActionEngine;
using TMPro;
using UnityEngine;

public sealed class LevelUpToast : MonoBehaviour
{
    public TransitionGroup group;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public float showTime = 1.5f;

    private ActionInstance hideActionInstance = new ActionInstance();

    private void OnDestroy()
    {
        hideActionInstance.Kill();
    }

    public void Show(string victimName, int exp)
    {
        nameText.SetText(victimName);
        levelText.SetText("+" + exp);
        group.Show();

        // A new kill restarts the timer. It runs on when the play screen hides meanwhile, so no
        // toast is left showing for the next game.
        AE.Play(AE.Sequence(AE.Delay(showTime), AE.Script(group.Hide)), hideActionInstance);
    }
}
