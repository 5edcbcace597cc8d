using UnityEngine;

/// <summary>
/// One room's layout: its background and how each hidden item is placed, in the order of the
/// hidden objects holder's children.
/// </summary>
[System.Serializable]
public class AdvancedLevelData {
	public Sprite bgSprite;
	public Item[] items;

	[System.Serializable]
	public class Item {
		public Vector3 itemPosition;
		public Vector3 scale;
		public Quaternion rotation;
		public int orderInLayer;
	}
}
