/*
 * Stores one player's profile as private fields behind matching Get and Set methods. Setters keep
 * the given value as is, with no range or null checks, and getters return it unchanged, so any
 * rule on valid values must be enforced by callers. A new instance has null strings and zero
 * numbers until each is set.
 */
using UnityEngine;

public class PlayerInfo {

	private string playerId;

	private string playerAccount;

	private string playerNickname;

	private string playerTitle;

	private string playerRole;

	private string playerClothe;

	private int playerLevel;

	private int playerExperience;

	/// <summary>
	/// These three floats are stored exactly as given; nothing here limits them to a range such as
	/// 0 to 1.
	/// </summary>
	private float victoryProbability;

	private float correctProbability;

	private float averageAnswerTime;

	public void SetPlayerId (string playerId) {
		this.playerId = playerId;
	}

	public string GetPlayerId () {
		return this.playerId;
	}

	public void SetPlayerAccount (string playerAccount) {
		this.playerAccount = playerAccount;
	}

	public string GetPlayerAccount () {
		return this.playerAccount;
	}

	public void SetPlayerNickname (string playerNickname) {
		this.playerNickname = playerNickname;
	}

	public string GetPlayerNickname () {
		return this.playerNickname;
	}

	public void SetPlayerTitle (string playerTitle) {
		this.playerTitle = playerTitle;
	}

	public string GetPlayerTitle () {
		return this.playerTitle;
	}

	public void SetPlayerRole (string playerRole) {
		this.playerRole = playerRole;
	}

	public string GetPlayerRole () {
		return this.playerRole;
	}

	public void SetPlayerClothe (string playerClothe) {
		this.playerClothe = playerClothe;
	}

	public string GetPlayerClothe () {
		return this.playerClothe;
	}

	public void SetPlayerLevel (int playerLevel) {
		this.playerLevel = playerLevel;
	}

	public int GetPlayerLevel () {
		return this.playerLevel;
	}

	public void SetPlayerExperience (int playerExperience) {
		this.playerExperience = playerExperience;
	}

	public int GetPlayerExperience () {
		return this.playerExperience;
	}

	public void SetVictoryProbability (float victoryProbability) {
		this.victoryProbability = victoryProbability;
	}

	public float GetVictoryProbability () {
		return this.victoryProbability;
	}

	public void SetCorrectProbability (float correctProbability) {
		this.correctProbability = correctProbability;
	}

	public float GetCorrectProbability () {
		return this.correctProbability;
	}

	public void SetAverageAnswerTime (float averageAnswerTime) {
		this.averageAnswerTime = averageAnswerTime;
	}

	public float GetAverageAnswerTime () {
		return this.averageAnswerTime;
	}

	/// <summary>
	/// Restores defaults, but for the strings they differ from a new instance's: they become empty
	/// rather than null. string.IsNullOrEmpty is therefore the test that treats a fresh profile and
	/// a reset one alike. All numbers go back to 0.
	/// </summary>
	private void Reset () {
		this.playerId = string.Empty;
		this.playerAccount = string.Empty;
		this.playerNickname = string.Empty;
		this.playerTitle = string.Empty;
		this.playerRole = string.Empty;
		this.playerClothe = string.Empty;
		this.playerLevel = 0;
		this.playerExperience = 0;
		this.victoryProbability = 0;
		this.correctProbability = 0;
		this.averageAnswerTime = 0;
	}

}
