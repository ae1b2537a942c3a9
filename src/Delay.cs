/*
 * Coroutines that run an action after a delay, or make a button untouchable for some seconds and
 * then touchable again. They do nothing until started as coroutines.
 */
using FairyGUI;
using System;
using System.Collections;
using UnityEngine;

public class Delay
{
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }

    public static IEnumerator PreventDuplicateClicks(float seconds, GButton button)
    {
        button.touchable = false;
        yield return new WaitForSeconds(seconds);
        button.touchable = true;
    }
}
