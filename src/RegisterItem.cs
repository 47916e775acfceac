/*
 * Sets up one row of a pick list. Initial stores an id and a name, shows the name, and sizes the
 * background and collider for the list type. SelectEvent passes the stored id and name to
 * RegisterManager.Instance.Select.
 */
using UnityEngine;

public class RegisterItem : MonoBehaviour {

	private string itemId;
	private string itemName;

	[SerializeField]
	private tk2dDynamicText textName;
	[SerializeField]
	private tk2dSlicedSprite itemBackground;
	[SerializeField]
	private BoxCollider boxCollider;

	public void Initial(string itemId, string itemName, RegisterManager.eSelectType selectType)
	{
		this.itemId = itemId;
		this.itemName = itemName;
		textName.SetText(itemName);

		switch (selectType) {
		case RegisterManager.eSelectType.City:
			// The collider center is half the width (143 of 286), so the box covers local x 0 to
			// 286, and 0 to 740 for companies. A Province type matches no case and leaves the
			// sizes as they were.
			itemBackground.dimensions = new Vector2 (286, itemBackground.dimensions.y);
			boxCollider.center = new Vector2 (143, 0);
			boxCollider.size = new Vector3 (286, itemBackground.dimensions.y, 4);
			break;
		case RegisterManager.eSelectType.Region:
			itemBackground.dimensions = new Vector2 (286, itemBackground.dimensions.y);
			boxCollider.center = new Vector2 (143, 0);
			boxCollider.size = new Vector3 (286, itemBackground.dimensions.y, 4);
			break;
		case RegisterManager.eSelectType.Company:
			itemBackground.dimensions = new Vector2 (740, itemBackground.dimensions.y);
			boxCollider.center = new Vector2 (370, 0);
			boxCollider.size = new Vector3 (740, itemBackground.dimensions.y, 4);
			break;
		}
	}

	private void SelectEvent()
	{
		RegisterManager.Instance.Select(itemId, itemName);
	}
}
