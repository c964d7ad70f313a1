using System;
using RDLevelEditor;
using UnityEngine;

public class SpriteReflection : MonoBehaviour
{
	public bool updateOriginY;

	public void SetSprite(CustomAnimation customAnimation, bool effect, CustomSprite customSprite, int id)
	{
		throw new NotImplementedException("gap");
	}
}
