/// <summary>
/// Plain data for one clothing item, including its price and owning role id.
/// </summary>
public class ClotheBean {

    public string clotheId;
    public string clotheName;
    public string clotheBrief;
    public string clotheSkill;
    public string priceType;
    public int clothePrice;
    public string roleId;

    public ClotheBean() {
    }

}
