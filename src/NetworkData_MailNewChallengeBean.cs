/*
 * Holds the parsed new-challenge mails; Initial empties the list before each successful refresh.
 */
using System.Collections.Generic;

/// <summary>
/// 新挑战
/// </summary>
public class NetworkData_MailNewChallengeBean
{
    public List<NetworkData_MailNewChallengeItemBean> itemBeans = new List<NetworkData_MailNewChallengeItemBean>();

    public void Initial()
    {
        itemBeans.Clear();
    }
}
