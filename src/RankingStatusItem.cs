/*
 * One leaderboard row. It writes the rank and a shortened name, tints its background when the row
 * is the player's, and plays a short scale pulse when a different name lands in the row.
 * RankingStatus drives it through UpdateStatus and SetPosition.
 */
using ActionEngine;
using UnityEngine;
using UnityEngine.UI;

public sealed class RankingStatusItem : MonoBehaviour
{

    public Text itemText;

    public Image backgroundImg;

    public Color baseColor;

    public Color playerColor;

    private RectTransform rectTr;

    private string lastName;

    private ActionInstance actionInstance = new ActionInstance();


    private void Awake()
    {
        rectTr = GetComponent<RectTransform>();
    }

    private void OnDestroy()
    {
        actionInstance.Kill();
    }

    public void UpdateStatus(string name, int rank, bool isPlayer, bool tween = true)
    {
        // Names longer than 10 characters are cut to 9 characters plus an ellipsis; a 12-character
        // name shows its first 9 characters followed by "...".
        string shownName = name.Length > 10 ? name.Substring(0, 9) + "..." : name;
        itemText.text = rank + " - " + shownName;
        backgroundImg.color = isPlayer ? playerColor : baseColor;

        // Pulses only when this row now holds a different name; killing the running action first
        // keeps two scale tweens from overlapping, and the random start delay of up to 0.2 s
        // staggers the rows.
        if (tween && lastName != name)
        {
            actionInstance.Kill();
            AE.Play(AE.Sequence(
                AE.Delay(Random.Range(0f, 0.2f)),
                rectTr.AEScale(1.05f, 0.1f),
                rectTr.AEScale(1f, 0.1f)
            ), actionInstance);
        }
        // Recorded even when tween is false, so a later tweened update pulses only if the name has
        // changed since then.
        lastName = name;
    }

    public void SetPosition(float y)
    {
        var pos = rectTr.anchoredPosition;
        pos.y = y;
        rectTr.anchoredPosition = pos;
    }
}
