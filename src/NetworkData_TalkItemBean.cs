/*
 * One talk entry: an id paired with its text.
 */
using UnityEngine;

public class NetworkData_TalkItemBean
{
    public string talkId;
    public string talkContext;
}
