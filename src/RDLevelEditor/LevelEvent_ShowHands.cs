/*
 * Level event that shows, hides or grabs with the hands on its bar, in every room it lists. Run
 * picks each room's hand controller, records the action and the alignment on it, and then toggles
 * one arm or both arms, scaled by a timing factor that comes from the action and the instant flag.
 * The two Enable methods tell the editor when forceRaise and extent apply.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
    
    public class LevelEvent_ShowHands : LevelEvent_Base
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [Hand(null)]
        public Hand hand { get; set; } = Hand.Right;


        [JsonProperty("", "", null, "", false, true, null)]
        [Dropdown(null, true, null)]
        public HandAction action { get; set; }

        [JsonProperty("", "", null, "", false, true, "EnableForceRaiseIf")]
        [Checkbox]
        public bool forceRaise { get; set; } = true;

        [ToggleGroup(false, null, null, null, true, null, 14)]
        [JsonProperty("", "", null, "", false, true, "EnableExtentIf")]
        public HandExtent extent { get; set; }

        /// <summary>
        /// rd enj compatibility
        /// </summary>
        [ToggleGroup(false, null, null, null, true, null, 14)]
        [JsonProperty("align", "", null, "", false, true, null)]
        public bool alignVisibleArea { get; set; }

        [ToggleGroup(false, null, "editor.ShowHands.instant", null, true, null, 14)]
        [JsonProperty("", "", "editor.ShowHands.transition", "", false, true, null)]
        public bool instant { get; set; }

        /// <summary>
        /// forceRaise is offered only for Show and Hide, not for grab actions.
        /// </summary>
        public bool EnableForceRaiseIf() {
            return action == HandAction.Show || action == HandAction.Hide;
        }

        /// <summary>
        /// extent is offered only when a single hand is being shown.
        /// </summary>
        public bool EnableExtentIf() {
            return action == HandAction.Show && hand != Hand.Both;
        }

        public override void Run() {
            RunOnBeat(delegate {
                // Show and Hide use a factor of 0.75 and grab actions 0.25; instant forces it to
                // 0.
                float handTimeMultiplier = (action == HandAction.Show || action == HandAction.Hide) ? 0.75f : 0.25f;
                

                if (instant) {
                    handTimeMultiplier = 0f;
                }

                foreach (int roomIndex in this.rooms) {
                    scrHandController handController;

                    // Rooms 0 to 3 have their own controllers, and any other index uses the on-top
                    // controller.
                    switch (roomIndex) {
                        case 0: handController = game.handController0; break;
                        case 1: handController = game.handController1; break;
                        case 2: handController = game.handController2; break;
                        case 3: handController = game.handController3; break;
                        default: handController = game.handControllerOnTop; break;
                    }
                    handController.lastHandAction = action;
                    handController.ToggleAlignWithRoomComp(alignVisibleArea);


                    // arm is the arm that the hand value targets, and otherArm is the opposite
                    // one.
                    bool hideLeftHand = handController.DoesEnumTargetLeftHand(hand);
                    RDArm arm = (hideLeftHand) ? handController.leftArm : handController.rightArm;
                    RDArm otherArm = (hideLeftHand) ? handController.rightArm : handController.leftArm;

                    // Both arms move together when both are targeted, or when one hand is shown
                    // while the other is already shown; this path always passes true as the third
                    // argument.
                    if (hand == Hand.Both || (action == HandAction.Show && otherArm.currentAction == HandAction.Show)) {

                        handController.leftArm.Toggle(action, handTimeMultiplier, true, forceRaise);
                        handController.rightArm.Toggle(action, handTimeMultiplier, true, forceRaise);
                    } else {
                        // A single arm gets true as that argument only for a Show with Short
                        // extent.
                        bool returnImmediately = action == HandAction.Show && extent == HandExtent.Short;
                        arm.Toggle(action, handTimeMultiplier, returnImmediately, forceRaise);
                    }
                }
            });
        }

        public override string GetTooltipText() {
            List<string> text = new List<string>() {
                RDString.GetEnumValue(hand),
                RDString.GetEnumValue(action),
            };
            // The tooltip lists the localized hand and action names on two lines.
            return string.Join('\n', text);
        }
    }
}
