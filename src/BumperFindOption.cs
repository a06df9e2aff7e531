/*
 * Serializable choice among three options named Any, Bigger and Smaller.
 */
using System;

[Serializable]
public enum BumperFindOption
{
    Any,
    Bigger,
    Smaller,
}
