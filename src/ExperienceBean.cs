/*
 * Serializable pair of a level and an experience value, with no validation.
 */
using UnityEngine;

[System.Serializable]
public class ExperienceBean {

	public int level;

	public int experienceValue;

}
