/*
 * Sets forceRoomsHidden on the inherited position control when the panel wakes.
 */
using UnityEngine;

namespace RDLevelEditor {
    public class InspectorPanel_ShowRooms : InspectorPanel {
        private void Awake() {
            base.Awake();
            position.forceRoomsHidden = true;
        }
    }
}
