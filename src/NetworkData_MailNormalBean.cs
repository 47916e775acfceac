/*
 * Holds the parsed regular mails; Initial empties the list before a refill.
 */
using System.Collections.Generic;

/// <summary>
/// 常规
/// </summary>
public class NetworkData_MailNormalBean
{
    public List<NetworkData_MailNormalItemBean> itemBeans = new List<NetworkData_MailNormalItemBean>();

    public void Initial()
    {
        itemBeans.Clear();
    }
}
