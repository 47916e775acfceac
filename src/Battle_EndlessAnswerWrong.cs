/*
 * Forwards WrongEvent to the assigned endless manager, which plays the role's Wrong animation and
 * then Standby.
 */
using UnityEngine;

public class Battle_EndlessAnswerWrong : MonoBehaviour {

	[SerializeField]
	BattleManagerByEndless battleManagerByEndless;

	#region==========动画回调==========
	// 错误
	void WrongEvent(){
		battleManagerByEndless.AnswerWrongEvent();
	}
	#endregion
}
