/*
 * Serializable pair of a map's display name and preview sprite.
 */
using UnityEngine;

[System.Serializable]
public class MapData {
	public string mapName;
	public Sprite mapSprite;
}
