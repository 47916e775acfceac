/*
 * At Start, passes the Inspector-set sprite name to the referenced Photo_Circular's Initial.
 */
using UnityEngine;

public class Photo_Circular_Test : MonoBehaviour
{
	private void Start()
	{
		this.buttonAwakeningPhoto.Initial(this.spriteName);
	}

	public Photo_Circular buttonAwakeningPhoto;

	public string spriteName = "cha_tj_1_4";
}
