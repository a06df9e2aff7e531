/*
 * Animates one UI element into and out of a rest layout that Refresh captures. Show snaps the
 * element to its rest position offset by from and scaled by fromScale, then returns an action that
 * tweens it back to rest. Hide returns an action that tweens from the current state to the rest
 * position offset by to and scaled by toScale. TransitionGroup plays the returned actions. In the
 * editor, when not playing, gizmos outline the boxes at the from and to offsets.
 */
using ActionEngine;
using UnityEngine;

public sealed class TransitionElement : MonoBehaviour
{

    public float fromScale = 1f;

    public float toScale = 1f;

    public Vector2 from;

    public Vector2 to;

    public float duration = 0.5f;

    private RectTransform rectTr;

    private Vector2 basePosition;

    private Vector3 baseScale;

    public float showDelay;

    public float hideDelay;


    /// <summary>
    /// Must run before Show or Hide, because it caches the RectTransform and the rest position and
    /// scale that every offset and scale factor is relative to.
    /// </summary>
    public void Refresh()
    {
        rectTr = GetComponent<RectTransform>();
        basePosition = rectTr.anchoredPosition;
        baseScale = rectTr.localScale;
    }

    public ActionBase Show()
    {
        // Example: rest position (0,0), from (0,-200) and fromScale 0.5 start the element 200
        // units lower at half size.
        var fromPos = basePosition + from;
        var fromScale = baseScale * this.fromScale;
        // Set immediately rather than tweened, so the element already waits at its starting offset
        // during showDelay.
        rectTr.anchoredPosition = fromPos;
        rectTr.localScale = fromScale;

        return AE.Sequence(
            AE.Delay(showDelay),
            AE.Parallel(
                rectTr.AEAnchorPos(basePosition, duration).SetEasing(Easings.QuadOut),
                rectTr.AEScale(baseScale, duration).SetEasing(Easings.BackOut)));
    }

    public ActionBase Hide()
    {
        var toPos = basePosition + to;
        // Unlike Show, nothing is snapped here; the tweens start from wherever the element
        // currently is.
        var toScale = baseScale * this.toScale;

        return AE.Sequence(
            AE.Delay(hideDelay),
            AE.Parallel(
                rectTr.AEAnchorPos(toPos, duration).SetEasing(Easings.QuartIn),
                rectTr.AEScale(toScale, duration)));
    }

    private void OnDrawGizmos()
    {
        DrawGizmoBox(Color.white, from);
        DrawGizmoBox(Color.white, to);
    }

    private void OnDrawGizmosSelected()
    {
        DrawGizmoBox(Color.cyan, from);
        DrawGizmoBox(Color.cyan, to);
    }

    private void DrawGizmoBox(Color color, Vector2 delta)
    {
        if (Application.isPlaying)
            return;

        RectTransform rt = GetComponent<RectTransform>();
        Vector3 scale = rt.lossyScale;
        float width = rt.sizeDelta.x * scale.x;
        float height = rt.sizeDelta.y * scale.y;
        Gizmos.color = color;

        Vector3 srcPos = rt.localPosition;
        Vector3 dstPos = srcPos + new Vector3(delta.x, delta.y);
        // Moves from the pivot to the rect's center, which DrawWireCube expects; with pivot (0,0)
        // on a 100-wide rect, the box shifts 50 units right.
        dstPos.x += (0.5f - rt.pivot.x) * rt.sizeDelta.x;
        dstPos.y += (0.5f - rt.pivot.y) * rt.sizeDelta.y;

        // Converts from the parent's local space into world space, so the element needs a parent.
        Vector3 point = transform.parent.TransformPoint(dstPos);
        Gizmos.DrawWireCube(point, new Vector3(width, height, 1f));
    }
}
