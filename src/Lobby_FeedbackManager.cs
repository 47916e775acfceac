/*
 * Holds an empty MonoBehaviour with no fields or methods, so it adds no behavior.
 */
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

public class Lobby_FeedbackManager : MonoBehaviour
{
    #region 约定区
    //========约定区(字典变量、委托、枚举放在此处)========//

    #endregion

    #region 方法区
    //========自定义========//
    #endregion
}
