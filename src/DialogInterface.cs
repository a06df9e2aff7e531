/*
 * Three dialog result codes held as negative values from -1 to -3.
 */
using UnityEngine;

public enum DialogInterface
{
    Positive = -1,
    Negative = -2,
    Neutral = -3,
}
