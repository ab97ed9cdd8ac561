/*
 * Abstract base for ID-carrying item assets that adds a Sprite image.
 */
using UnityEngine;

public abstract class ItemInfoBase : ScriptableObjectWithID
{
	public Sprite ItemImage;
}
