/*
 * Holds a friend-list result: a count field and the parsed friend entries, both emptied by
 * Initial.
 */
using System.Collections.Generic;

public class NetworkData_FriendBean
{
    public int friendCount;
    public List<NetworkData_FriendItemBean> itemBeans = new List<NetworkData_FriendItemBean>();

    public void Initial()
    {
        friendCount = 0;
        itemBeans.Clear();
    }
}
