/*
 * Fades a CanvasGroup and runs the show or hide action of each child TransitionElement in
 * parallel, then deactivates the object once a hide finishes. Setup happens lazily on the first
 * Awake or SetVisible call. It caches the children, refreshes their rest layouts and applies the
 * hideOnAwake state without animation.
 */
using ActionEngine;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public sealed class TransitionGroup : MonoBehaviour
{

    public bool hideOnAwake;

    private ActionInstance actionInstance = new ActionInstance();

    private CanvasGroup canvasGroup;

    private TransitionElement[] childElements;

    private bool hasSetup;


    private void Awake()
    {
        EnsureSetup();
    }

    private void OnDestroy()
    {
        actionInstance.Kill();
    }

    private void EnsureSetup()
    {
        if (hasSetup)
            return;

        hasSetup = true;
        canvasGroup = GetComponent<CanvasGroup>();
        // Passing true includes inactive children, so elements under disabled objects still get
        // refreshed and animated.
        childElements = GetComponentsInChildren<TransitionElement>(true);
        foreach (var element in childElements)
            element.Refresh();

        SetVisible(!hideOnAwake, false);
    }

    public void SetVisible(bool visible, bool tween = true)
    {
        EnsureSetup();

        // Activated before the tweens start so they can run; on hide, deactivation waits until the
        // end of the sequence.
        if (visible)
            gameObject.SetActive(true);

        // Stops any running transition so a show and a hide never drive the same properties at
        // once.
        actionInstance.Kill();

        var parallel = AE.Parallel(
            canvasGroup.AEFade(visible ? 1 : 0, visible ? 0.3f : 0.4f)
        );
        foreach (TransitionElement element in childElements)
        {
            var anim = visible ? element.Show() : element.Hide();
            parallel.AddAction(anim);
        }

        var seq = AE.Sequence(parallel);
        if (!visible)
        {
            seq.AddAction(AE.Script(() =>
            {
                gameObject.SetActive(false);
            }));
        }
        AE.Play(seq, actionInstance);

        if (!tween)
            actionInstance.Complete();

        // Input is blocked only while visible, so a group that is hiding stops taking raycasts at
        // once rather than after its animation.
        canvasGroup.blocksRaycasts = visible;
    }

    public void Show()
    {
        SetVisible(true);
    }

    public void Hide()
    {
        SetVisible(false);
    }
}
