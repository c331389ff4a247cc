/*
 * A coroutine that waits the given seconds and then runs the action once; it does nothing until it
 * is started.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.ZenviNo.General {
    public static class CoroutineHelper {

        public static IEnumerator RunDelayed(Action action, float seconds) {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
