/*
 * Serializable placement for a role in a match type: scale, position and layer for the role and
 * for its shadow.
 */
using System;
using UnityEngine;

[Serializable]
public class RolePositionBean {
	public string matchType;
	public string roleId;
	public string roleName;

    public Vector2 roleScale;
    public Vector2 rolePosition;
    public int roleLayer;

    public Vector2 shadowScale;
    public Vector2 shadowPosition;
    public int shadowLayer;
    
}
