// Stand-in for 2D Toolkit's sprite and sprite collection: a sprite picks a named entry of its collection; the art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public static tk2dSpriteCollectionData Create(params string[] names)
	{
		var list = new List<tk2dSpriteDefinition>();
		foreach (string n in names) list.Add(new tk2dSpriteDefinition { name = n });
		return new tk2dSpriteCollectionData { spriteDefinitions = list.ToArray() };
	}

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i].name == name) return i;
		return -1;
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection != null && spriteId >= 0 && spriteId < Collection.spriteDefinitions.Length ? Collection.spriteDefinitions[spriteId] : null; }
	}

	/// <summary>
	/// Only stores the id and changes no mesh or material, unlike 2D Toolkit, which rebuilds the
	/// sprite's geometry.
	/// </summary>
	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string name)
	{
		int id = Collection != null ? Collection.GetSpriteIdByName(name) : -1;
		if (id < 0) Debug.LogWarning("SetSprite - sprite not found in collection: " + name);
		else SetSprite(id);
	}
}
