/*
 * Defines the event that reassigns which player, if any, controls each row, and which CPU marker
 * character each row shows. Per-row settings live in two 16-slot arrays indexed by row, and the
 * player mode decides between one- and two-player handling. Decode fills defaults for data saved
 * without the newer keys. Run applies the change on the beat, while TaggedActionVariant applies it
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnPrebar, isDangerous: true,
        defaultOrderOffset: -10)]
    public class LevelEvent_ChangePlayersRows : LevelEvent_Base
    {
        [JsonProperty("playerMode")]
        public PlayerMode playerMode { get; set; } = PlayerMode.OneOrTwoPlayers;

        [JsonProperty("players")]
        public RDPlayer[] players { get; set; } = Enumerable.Repeat(RDPlayer.NoChange, 16).ToArray();

        [JsonProperty("flashingOnBeat")]
        [PropertyInfo(EnableIf = nameof(EnableFlashingIf))]
        public bool flashingOnBeat { get; set;} = true;

        [JsonProperty("cpuMarkers")]
        public Character[] cpuMarkers { get; set; } = Enumerable.Repeat(Character.Otto, 16).ToArray();

        public bool EnableFlashingIf()
        {
            return !flashingOnBeat;
        }

        public override void Decode(Dictionary<string, object> dict)
        {
            base.Decode(dict);

            // backwards compatibility
            if (!dict.ContainsKey("flashingOnBeat"))
            {
                // Data missing the key gets flashing only if the level's format version is at
                // least 25.
                flashingOnBeat = RDLevelData.current.settings.version >= 25;
            }

            // backwards compatibility
            if (!dict.ContainsKey("cpuMarkers"))
            {
                Array.Fill(cpuMarkers, Character.None);
            }
        }

        public override void Run()
        {
            RunOnBeat(() =>
            {
                bool oneOrTwoPlayersMode;
                if (playerMode == PlayerMode.OneOrTwoPlayers)
                {
                    // OneOrTwoPlayers resolves at run time: one-player handling unless the game is
                    // in two-player mode.
                    oneOrTwoPlayersMode = !GC.twoPlayerMode;
                }
                else
                {
                    oneOrTwoPlayersMode = playerMode == PlayerMode.OnePlayer;
                }
                // Passes beat - 1 along with the players, marker and flashing settings; warning
                // flashes are on unless the level disables them.
                game.ChangeRowPlayers(oneOrTwoPlayersMode, players, beat - 1f, 0,
                    flashingOnBeat, !level.disableRowChangeWarningFlashes, cpuMarkers);
            });
        }

        public override void TaggedActionVariant()
        {
            bool oneOrTwoPlayersMode;
            if (playerMode == PlayerMode.OneOrTwoPlayers)
            {
                oneOrTwoPlayersMode = !GC.twoPlayerMode;
            }
            else
            {
                oneOrTwoPlayersMode = playerMode == PlayerMode.OnePlayer;
            }
            // Same arguments as Run, but sent to ChangeRowPlayersImmediately and executed without
            // waiting for the beat.
            game.ChangeRowPlayersImmediately(oneOrTwoPlayersMode, players, beat - 1f, 0,
                flashingOnBeat, !level.disableRowChangeWarningFlashes, cpuMarkers);
            base.TaggedActionVariant();
        }

        public override string GetTooltipText()
        {
            return RDString.GetEnumValue(playerMode);
        }
    }
}
