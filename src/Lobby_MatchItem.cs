using UnityEngine;

/// <summary>
/// One open-match row. It shows the match name, the slots for player nicknames and a join button.
/// </summary>
public class Lobby_MatchItem : MonoBehaviour
{
  [SerializeField]
  private tk2dDynamicText textName;
  [SerializeField]
  private tk2dDynamicText[] textNicknames;
  [SerializeField]
  private tk2dDynamicText buttonText;
  [SerializeField]
  private GameObject buttonJoin;
  private NetworkData_MatchItemBean matchBean;

  /// <summary>
  /// Fills in the nicknames right away, then subscribes to join notices for this match; each notice
  /// adds a nickname and redraws.
  /// </summary>
  public void Initial(NetworkData_MatchItemBean matchBean)
  {
    this.matchBean = matchBean;
    textName.SetText(matchBean.roomName);
    PlayerJoin(matchBean);
    NetworkData_MatchManager.ReceivePlayerJoin(matchBean.matchId, PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), playerNickname => PlayerJoin(playerNickname));
  }

  private void PlayerJoin(string playerNickname)
  {
    if (!string.IsNullOrEmpty(playerNickname))
    {
      // Adds to the shared bean held in matchBean, so the manager's list data grows as well.
      matchBean.playerNicknames.Add(playerNickname);
      PlayerJoin(matchBean);
    }
    else
      DebugManager.LogError("比赛加入的玩家昵称为空！");
  }

  /// <summary>
  /// Every slot is reset to the placeholder first, so a recycled view shows no names from its
  /// previous match. Names beyond the number of slots are ignored. The button joins a match with a
  /// free slot and watches a full one (two players).
  /// </summary>
  private void PlayerJoin(NetworkData_MatchItemBean matchBean)
  {
    buttonText.SetText(IsFull() ? "观战" : "加入");
    for (int index = 0; index < textNicknames.Length; ++index)
      textNicknames[index].SetText("暂无");
    for (int index = 0; index < matchBean.playerNicknames.Count; ++index)
    {
      if (index < textNicknames.Length)
      {
        if (matchBean.playerNicknames[index] != null)
          textNicknames[index].SetText(matchBean.playerNicknames[index]);
        else
          textNicknames[index].SetText("暂无");
      }
    }
  }

  private bool IsFull()
  {
    return matchBean.playerNicknames.Count >= 2;
  }

  private void JoinEvent()
  {
    if (IsFull())
      Lobby_MatchManager.Instance.WatchEvent(matchBean.matchId);
    else
      Lobby_MatchManager.Instance.JoinEvent(matchBean.matchId);
  }

  /// <summary>
  /// Join notices are unsubscribed whenever the row is hidden or destroyed, including when the
  /// scroll list recycles it.
  /// </summary>
  private void OnDisable()
  {
    NetworkData_MatchManager.RemovePlayerJoin();
  }

  private void OnDestroy()
  {
    NetworkData_MatchManager.RemovePlayerJoin();
  }
}
