using AnimationOrTween;

namespace AnimationOrTween
{
                /// <summary>
                /// Events that can start a tween or animation; the True and False variants fire
                /// only on that state of the event.
                /// </summary>
                public enum Trigger
                {
                                OnClick,
                                OnHover,
                                OnPress,
                                // Legacy, use OnHover
                                OnHoverTrue,
                                // Legacy, use OnHover
                                OnHoverFalse,
                                // Legacy, use OnPress
                                OnPressTrue,
                                // Legacy, use OnPress
                                OnPressFalse,
                                OnActivate,
                                OnActivateTrue,
                                OnActivateFalse,
                                OnDoubleClick,
                                OnSelect,
                                OnSelectTrue,
                                OnSelectFalse,
                }

                /// <summary>
                /// Numeric values are used as the sign of play direction, with zero meaning toggle,
                /// so they should not be renumbered.
                /// </summary>
                public enum Direction
                {
                                Reverse = -1, 	// Only if it was already moving forward
                                Toggle = 0,
                                Forward = 1
                };

                /// <summary>
                /// What to do with a disabled target object before playing it.
                /// </summary>
                public enum EnableCondition
                {
                                DoNothing = 0, // Don't do anything, leaving the object in whatever enabled state it was in before
                                EnableThenPlay = 1,  // Enable the object before playing forward. This should be used in combination with "Disable If Finished Moving Toward Beginning", which would be disabling the object again, at the end of playing "in reverse"
                                IgnoreDisabledState = 2	// Well, actually this doesn't usually make sense. If the object is disabled, UIButton and similar won't call OnClick, OnPress, etc.
                }

                /// <summary>
                /// Whether to disable the target once playback finishes, and after which direction;
                /// the sign matches Direction.
                /// </summary>
                public enum DisableCondition
                {
                                DisableAfterReverse = -1, // As it reaches it's beginning point, disable the object with which this componment is associated
                                DoNotDisable = 0,
                                DisableAfterForward = 1  // When it is finished playing toward it's ending position, the object will be disabled. This is probably good for tooltip style behavior
                }
}
