/*
 * One row of the company ranking; playerCount is kept as the string read from the reply.
 */
using UnityEngine;

public class NetworkData_RankCompanyItemBean
{
    public int rankId;
    public int rankIndex;
    public string addressByProvince;
    public string addressByCity;
    public string addressByRegion;
    public string addressByCompany;
    public string playerCount;
}
