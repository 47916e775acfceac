using UnityEngine;

/// <summary>
/// 提示信息（File/Prompt中的一条）
/// </summary>
public class PromptBean
{
    /// <summary>
    /// 提示Id
    /// </summary>
    public string promptId;
    /// <summary>
    /// 提示内容
    /// </summary>
    public string promptContext;
    /// <summary>
    /// 提示框类型（预制体名称）
    /// </summary>
    public string promptType;
    /// <summary>
    /// 提示框位置
    /// </summary>
    public Vector3 promptPosition;
}
