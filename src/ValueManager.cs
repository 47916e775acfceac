/*
 * Static shared values: default role and clothe ids, colors for victory, failure, tie and refusal,
 * and the shake range and time used for a correct answer.
 */
using UnityEngine;

public class ValueManager {

	public ValueManager () {
	}
	public static string defaultRole = "WangMuTou";
    public static string defaultClothe = "1";

    public static Color victoryColor = new Color(0.15f, 0.4f, 0.17f, 1);
    public static Color failureColor = new Color(0.6f, 0.2f, 0.2f, 1);
    public static Color tiedColor = new Color(0.0f, 0.1f, 1.0f, 1);
    public static Color refuseColor = new Color(0.6f, 0.2f, 0.2f, 1);

    public static Vector3 answerCorrectShakeRange = new Vector3(8, 8, 0);
    public static float answerCorrectShakeTime = 0.15f;
}
