// Stand-in for 2D Toolkit's tk2dSprite (not the real library): sprites of a blank placeholder collection, one id per name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition {
	public string name;
	// Every placeholder sprite is one unit square.
	public Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(1, 1, 0));
}

public class tk2dSprite : MonoBehaviour {
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	static readonly List<string> names = new List<string>();

	static tk2dSprite() {
		Engine.onReset += () => { ids.Clear(); names.Clear(); };
	}

	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public int GetSpriteIdByName(string name) {
		if (!ids.TryGetValue(name, out int id)) {
			id = ids[name] = names.Count;
			names.Add(name);
		}
		return id;
	}

	public tk2dSpriteDefinition CurrentSprite =>
		new tk2dSpriteDefinition { name = spriteId >= 0 && spriteId < names.Count ? names[spriteId] : "sprite" + spriteId };

	// Local bounds with the sprite's scale applied.
	public Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), 0));
}
