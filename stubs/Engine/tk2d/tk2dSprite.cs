// Stand-in for tk2d's sprites (tk2dBaseSprite, tk2dSprite, tk2dTiledSprite, tk2dSpriteCollectionData, tk2dSpriteDefinition): they keep their collection, sprite id, colour and scale; nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name = "";
	public Bounds bounds;

	public Bounds GetBounds() => bounds;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public tk2dSpriteCollectionData inst => this;

	/// <summary>
	/// This is empty here, while tk2d's InitDictionary builds the name lookup. GetSpriteIdByName
	/// scans spriteDefinitions instead.
	/// </summary>
	public void InitDictionary()
	{
	}

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i].name == name)
				return i;
		return -1;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;
	string missingName;

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			var defs = Collection?.spriteDefinitions;
			if (defs != null && spriteId >= 0 && spriteId < defs.Length)
				return defs[spriteId];
			return new tk2dSpriteDefinition { name = missingName ?? "" };
		}
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
		missingName = null;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		int id = newCollection != null ? newCollection.GetSpriteIdByName(spriteName) : -1;
		if (id >= 0)
			SetSprite(id);
		else
		{
			spriteId = -1;
			missingName = spriteName;
		}
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	public float width => CurrentSprite.GetBounds().size.x * scale.x;
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}
