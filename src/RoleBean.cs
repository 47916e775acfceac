/// <summary>
/// Runtime role summary built by RoleManager: id, nickname, clothe and level.
/// </summary>
public class RoleBean {

	public string roleId;
    public string roleNickname;
    public string roleClothe;
    public int roleLevel;
}
