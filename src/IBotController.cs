/*
 * Contract for switching a bot into a state chosen by its BotState subtype.
 */
using UnityEngine;

public interface IBotController
{
    void SetState<T>() where T : BotState;
}
