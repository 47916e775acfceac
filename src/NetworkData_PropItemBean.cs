/*
 * One item entry: its id, display text, value, price, type and held count.
 */
using UnityEngine;

public class NetworkData_PropItemBean
{
    public string propId;
    public string propName;
    public string propBrief;
    public float propValue;
    public int propPrice;
    public string propType;
    public int propCount;
}
