using System;
using UnityEngine;

namespace Assets.Scripts.ZenviNo.General {
    public class CanvasEventsHelper : MonoBehaviour {

        public event EventHandler StartGameAnimationAlmostReachedTheEndEvent;

        // Called by the animation event near the end of the StartGameAnimation clip.
        public void StartGameAnimationAlmostReachedTheEnd() {
            StartGameAnimationAlmostReachedTheEndEvent(this, EventArgs.Empty);
        }
    }
}
