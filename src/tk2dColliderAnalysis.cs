/*
 * Collects BoxColliders under a transform and finds the smallest and largest size.z among them.
 * Reset clears the list and sets the bounds back to their sentinels. Parse then fills the list and
 * calls GetStartAndEnd, so the bounds always describe the latest parse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 更新UI的时候，布局要改变。如果有额外的坐标变化，是相对布局之前还是布局之后还是实时更新的。
///     对于一个垂直排布的ui，可以添加一个额外的这个脚本，然后统一调度其他组件，或者给所有子节点添加这个脚本
///     
/// </summary>
[AddComponentMenu("2D Toolkit/tk2dColliderAnalysis")]
public class tk2dColliderAnalysis : MonoBehaviour
{
    

    public float m_addZ;
    /// <summary>
    /// Sentinels: any real size.z is at or below MaxValue and at or above MinValue, so the first
    /// collider replaces both.
    /// </summary>
    public float m_startZ = float.MaxValue;
    public float m_endZ = float.MinValue;


    public List<BoxCollider> colliderList = new List<BoxCollider>();

    public void Parse()
    {
        this.Parse(this.transform);
    }

    public void Parse(Transform trans)
    {

        Reset();

        // Passing true includes colliders on inactive children.
        colliderList.AddRange(trans.GetComponentsInChildren<BoxCollider>(true));
        if (trans.GetComponent<BoxCollider>() != null)
        {
            colliderList.Add(trans.GetComponent<BoxCollider>());
        }

        GetStartAndEnd();

    }

    public void Reset()
    {

        colliderList.Clear();
        m_startZ = float.MaxValue;
        m_endZ = float.MinValue;

    }

    public void GetStartAndEnd()
    {
        // Running min/max over size.z. For sizes 2, 5, 3, start ends at 2 and end at 5. With an
        // empty list both keep their sentinels.
        colliderList.ForEach(tr =>
        {
            m_startZ = m_startZ < tr.size.z ? m_startZ : tr.size.z;
            m_endZ = m_endZ > tr.size.z ? m_endZ : tr.size.z;
        });
    }

}
