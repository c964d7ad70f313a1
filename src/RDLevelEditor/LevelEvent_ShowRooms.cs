/*
 * Level event that reshapes the screen rooms on its bar, tweening to new relative heights with an
 * ease over a duration given in beats. Prepare builds a room list string and the indices of the
 * rooms the event lists. Run converts the duration to time and passes the string, the ease and the
 * heights from ProcessHeights to the vfx. heights holds one value per room out of 100, where 0
 * means the room shares the leftover space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace RDLevelEditor {
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRooms, true, true, true, false, -10, false)]

    public class LevelEvent_ShowRooms : LevelEvent_Base, IDurationHaver
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [ShowRooms()]
        public int[] heights { get; set; } = new int[4];

        [JsonProperty("transitionTime", "", null, "", false, true, null)]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine)]
        public float duration { get; set; } = 1f;

        [JsonProperty("", "", null, "", false, true, null)]
        public Ease ease { get; set; } = Ease.InOutSine;

        /// <summary>
        /// Room indices 0 to 3 joined by commas, with "d" after each index not in rooms; for rooms
        /// {0,2} this is "0,1d,2,3d".
        /// </summary>
        private string parameters;
        /// <summary>
        /// Indices listed in rooms, in ascending order; when this is empty, Run does nothing.
        /// </summary>
        private int[] indexesArray;

        /// <summary>
        /// Working copy of heights that ProcessHeights overwrites in place; Prepare rebuilds it
        /// each time.
        /// </summary>
        private List<float> newHeights;

        public override IEnumerator Prepare() {
            parameters = "";
            newHeights = new List<float>();

            List<int> visibleIndexes = new List<int>();

            for (int i = 0; i < 4; i++) {
                bool isVisible = Array.IndexOf(rooms, i) == -1;


                parameters += i;
                parameters += isVisible ? "d" : "";

                parameters += (i+1 == 4 ? "" : ",");
                if (!isVisible) {
                    visibleIndexes.Add(i);
                }
                newHeights.Add(heights[i]);
            }

            // Only a warning is logged; Run then skips reshaping because the index list is empty.
            if (rooms.Length == 0) {
                Debug.LogWarning("Show Rooms event has no rooms to be shown.");
            }

            indexesArray = visibleIndexes.ToArray();

            prepared = true;
            yield return null;
        }

        public override void Run() {
            RunOnBeat(delegate {
                // no rooms visible, don't reshape
                if (indexesArray.Length == 0) {
                    return;
                }

                // The duration in beats is converted to time at this event's position before the
                // tween starts.
                vfx.roomsAnimationDuration = conductor.DurationBeatsToTime(beat - 1f, duration, false);
                vfx.ShowRooms(parameters, ProcessHeights(indexesArray, newHeights), ease);
                // Rows and strips are repositioned for the new layout right after the tween
                // begins.
                game.RepositionRowsAndStrips();
            });

        }

        /// <summary>
        /// Turns percentage heights into fractions that sum to 1 over the given rooms, and rooms
        /// not listed get 0. For rooms {0,1} with heights 60 and 0, the sum is 60 and the single
        /// zero takes 40, which gives 0.6 and 0.4.
        /// </summary>
        public float[] ProcessHeights(int[] rooms, List<float> values) {
            // sets 0 on unvisible rooms
            for (int i = 0; i < values.Count; i++) {
                if (Array.IndexOf(rooms, i) == -1) {
                    values[i] = 0;
                }
            }

            float[] heightsdiv = new float[values.Count];

            float sum = 0;

            // count total sum
            int roomsWithNoValue = 0;

            foreach (int i in rooms) {
                sum += values[i];
                if (values[i] == 0) {
                    roomsWithNoValue++;
                }
            }

            // share available space for rooms not defined
            if (roomsWithNoValue != 0) {
                // When some rooms are 0 and the total is at most 100, those rooms split the
                // remainder equally. Above 100, the rooms with values are scaled to 100 and the
                // zero rooms stay at 0.
                if (sum <= 100) {
                    foreach (int i in rooms) {
                        if (values[i] == 0) {
                            values[i] = (100 - sum) / roomsWithNoValue;
                        }
                    }
                } else {
                    foreach (int i in rooms) {
                        if (values[i] != 0)
                            values[i] = 100 / sum * values[i];
                    }

                }
            } else {
                // When every listed room has a value, the values are scaled to total 100, so 150
                // and 50 become 75 and 25.
                foreach (int i in rooms) {
                    if (values[i] != 0)
                        values[i] = 100 / sum * values[i];
                }
            }

            float evenRest = 0;

            foreach (float v in values) {
                evenRest += v;
            }

            // Any shortfall, such as rounding when 100 is split three ways, is added to the first
            // listed room.
            if (evenRest < 100) {
                float amount = 100 - evenRest;
                values[rooms[0]] += amount;
            }

            int i2 = 0;

            foreach (float a in values) {

                // Dividing by 100 gives the fractions that are passed to ShowRooms.
                heightsdiv[i2] = a * 0.01f;
                i2++;
            }

            return heightsdiv;
        }

        public override string CustomControlName() {
            return "ShowRooms";
        }
    }
}
