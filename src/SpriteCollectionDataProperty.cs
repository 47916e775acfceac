/*
 * Serializable pairing of a name with a tk2d sprite collection.
 */
using UnityEngine;

[System.Serializable]
public class SpriteCollectionDataProperty {
	public string collectionDataName;
	public tk2dSpriteCollectionData collectionData;
}
