/*
 * One row of the personal ranking; bestScore is kept as the string read from the reply.
 */
using UnityEngine;

public class NetworkData_RankPersonalItemBean 
{
    public int rankId;
    public int rankIndex;
    public string playerNickname;
    public string addressByProvince;
    public string addressByCity;
    public string addressByRegion;
    public string addressByCompany;
    public string bestScore;
}
