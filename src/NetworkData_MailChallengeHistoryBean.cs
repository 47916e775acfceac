/*
 * Holds the parsed match-result mails; Initial empties the list before each successful refresh.
 */
using System.Collections.Generic;

/// <summary>
/// PK记录 
/// </summary>
public class NetworkData_MailChallengeHistoryBean
{
    public List<NetworkData_MailChallengeHistoryItemBean> itemBeans = new List<NetworkData_MailChallengeHistoryItemBean>();

    public void Initial()
    {
        itemBeans.Clear();
    }
}
