/*
 * Level event that, at its beat, hands the left arm, the right arm or both of each chosen room's
 * hand controller to the picked character.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor;

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true)]
public class LevelEvent_SetHandOwner : LevelEvent_Base
{
	[JsonProperty("")]
	[Hand(null)]
	public Hand hand { get; set; } = Hand.Right;

	[JsonProperty("")]
	[CharacterPicker(new Character[] { Character.Player, Character.Ian, Character.Paige, Character.Edega }, false, false, false, false, false, false, false, true, false, null)]
	public Character character { get; set; } = Character.Player;

	public override void Run()
	{
		RunOnBeat(delegate
		{
			int[] roomIndices = rooms;
			foreach (int room in roomIndices)
			{
				// Rooms 0 to 3 use their own controllers; any other room index falls back to the
				// on-top controller.
				scrHandController handController = game.handControllerOnTop;
				if (room == 0)
				{
					handController = game.handController0;
				}
				else if (room == 1)
				{
					handController = game.handController1;
				}
				else if (room == 2)
				{
					handController = game.handController2;
				}
				else if (room == 3)
				{
					handController = game.handController3;
				}
				// The left and right checks are independent, so one hand value can change both
				// arms.
				if (handController.DoesEnumTargetLeftHand(hand))
				{
					handController.leftArm.SetToCharacter(character);
				}
				if (handController.DoesEnumTargetRightHand(hand))
				{
					handController.rightArm.SetToCharacter(character);
				}
			}
		});
	}

	public override string GetTooltipText()
	{
		List<string> list = new List<string>
		{
			RDString.GetEnumValue(hand),
			RDString.GetEnumValue(character)
		};
		// The tooltip shows the hand and the character on separate lines.
		return string.Join('\n', list);
	}
}
