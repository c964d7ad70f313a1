/*
 * Drives the inspector for an event that reassigns rows to players and CPU markers. Awake
 * registers one prefab row per slot, collecting its toggle group and CPU character picker into
 * index-aligned lists and stacking the rows vertically. UpdateUIInternal shows only as many rows
 * as the editor has and loads each row's player and marker from the event; SaveInternal reads them
 * back for the same rows. The player-mode dropdown is translated to and from the enum by index in
 * both directions, and saving finishes by re-running the UI update so the panel reflects what was
 * stored.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace RDLevelEditor
{
    public class InspectorPanel_ChangePlayersRows : InspectorPanel
    {
        public Dropdown playerMode;
        public Text noRowsDescription;
        public GameObject rowsContainer;
        /// <summary>
        /// Fixed pool of row widgets; index i matches the editor's row i and entry i of the event's
        /// players and cpuMarkers arrays.
        /// </summary>
        public RowAndPlayer[] rows;

        /// <summary>
        /// Filled in Awake in the same order as rows so indices line up.
        /// </summary>
        private System.Collections.Generic.List<ToggleGroup> toggleGroups;
        private System.Collections.Generic.List<CharacterPicker> cpuCharacterPickers;

        private void Awake()
        {
            base.Awake();

            toggleGroups = new System.Collections.Generic.List<ToggleGroup>();
            cpuCharacterPickers = new System.Collections.Generic.List<CharacterPicker>();

            int nextY = 0;
            for (int i = 0; i < rows.Length; i++)
            {
                var row = rows[i];
                var tg = row.toggleGroup;
                var cp = row.cpuCharacterPicker;
                
                // Registers edit listeners on the row's player toggles and CPU picker.
                AddOnEditListeners(null, tg, cp);
                
                toggleGroups.Add(tg);
                cpuCharacterPickers.Add(cp);

                cp.availableCharacters = RDEditorConstants.AvailableCPUCharacters;
                // Picking Otto as a CPU marker additionally triggers the editor's Otto heart
                // display.
                cp.onEndEdit += delegate(Character character, string expression, string customCharName)
                {
                    if (character == Character.Otto)
                    {
                        editor.ShowOttoHeart();
                    }
                };
                
                // set proper position
                var rectTransform = row.GetComponent<RectTransform>();
                // Rows are spaced 21 units apart starting at -1, e.g. row 0 at y -1 and row 2 at y
                // -43.
                rectTransform.anchoredPosition = rectTransform.anchoredPosition.WithY(nextY * -21f - 1f);
                nextY++;
            }
            
            RDEditorUtils.AddOptionsWithEnumValues<PlayerMode>(playerMode);

            AddOnEditListeners(null, playerMode);
        }

        public override void UpdateUIInternal(LevelEvent_Base levelEvent)
        {
            LevelEvent_ChangePlayersRows changePlayersRows = (LevelEvent_ChangePlayersRows) levelEvent;
            // Number of rows currently defined in the editor; widgets beyond this count are
            // hidden.
            int @int = editor.eventControls_rows.Count;
            var noRows = @int == 0;
            
            noRowsDescription.gameObject.SetActive(noRows);
            rowsContainer.gameObject.SetActive(!noRows);
            playerMode.transform.parent.gameObject.SetActive(!noRows);

            // no rows
            if (noRows)
            {
                // set size
                content.sizeDelta = content.sizeDelta.WithY(100f);
                // With no rows the row list and dropdown stay hidden, and the panel keeps a fixed
                // 100-unit height.
                return;
            }
            
            for (int i = 0; i < rows.Length; i++)
            {
                // All slots are visited even when hidden so each one's toggles and marker still
                // reflect the event's arrays.
                bool active = i < @int;
                rows[i].gameObject.SetActive(active);

                if (active)
                {
                    LevelEvent_MakeRow levelEvent_MakeRow = editor.rowsData[i];
                    rows[i].text.text = levelEvent_MakeRow.GetRowString();
                }
                else
                {
                    rows[i].text.text = "";
                }

                // NoChange has no toggle of its own; it is shown as no toggle selected.
                if (changePlayersRows.players[i] == RDPlayer.NoChange)
                {
                    toggleGroups[i].SetAllTogglesOff();
                }
                else
                {
                    // set proper toggle group
                    toggleGroups[i].SetValue(changePlayersRows.players[i].ToString());
                }
                
                // cpu marker
                cpuCharacterPickers[i].SetCharacter(changePlayersRows.cpuMarkers[i]);
                // Refreshes the row's marker icon after the picker's character is set.
                rows[i].UpdateCPUMarkerImage();
            }

            // set size
            content.sizeDelta = content.sizeDelta.WithY(67f + @int * 21f);

            // set dropdown value
            playerMode.value = changePlayersRows.playerMode == PlayerMode.OneOrTwoPlayers
                ? 0
                : changePlayersRows.playerMode == PlayerMode.TwoPlayers
                    ? 1
                    : 2;
        }

        protected override void SaveInternal(LevelEvent_Base levelEvent)
        {
            LevelEvent_ChangePlayersRows changePlayersRows = (LevelEvent_ChangePlayersRows) levelEvent;
            
            for (int i = 0; i < editor.eventControls_rows.Count; i++)
            {
                // The container is hidden when there are no rows, so nothing is written in that
                // case.
                if (!rowsContainer.activeSelf) break;
                
                // set rows
                var tg = toggleGroups[i];
                
                // A toggle group with no active toggle saves as NoChange, matching how the UI
                // shows it.
                bool off = tg.GetIndexFromActiveToggle() == -1;
                changePlayersRows.players[i] = off
                    ? RDPlayer.NoChange
                    : tg.GetEnumValueFromActiveToggle(RDPlayer.P1);

                // set cpu marker
                changePlayersRows.cpuMarkers[i] = cpuCharacterPickers[i].character;
            }

            // set playerMode
            changePlayersRows.playerMode = playerMode.value == 0
                ? PlayerMode.OneOrTwoPlayers
                : playerMode.value == 1
                    ? PlayerMode.TwoPlayers
                    : PlayerMode.OnePlayer;

            // Reloads the panel from the just-saved event so visibility, row labels and height
            // stay current.
            UpdateUIInternal(levelEvent);
        }
    }
}
