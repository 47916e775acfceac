/*
 * Fades a set of tk2dBaseSprite, tk2dDynamicText and tk2dTextMesh objects to one alpha in the
 * range 0–1. ParseMe fills the lists from a transform's descendants, ResetArray empties them, and
 * UpdateMe applies m_alpha. Start applies once, and Update re-applies only when m_alpha has moved
 * since the previous frame.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 如果做背景淡入淡出，那挂在Scroller上
/// 具体是否需要递归，UiPopWindow里面发送时候，是否设置为true等等
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/tk2dSpriteIntegrationAnimationWithrecuisive")]
public class tk2dSpriteAlphaAnimation : MonoBehaviour
{
    public float m_alpha = 0;
    /// <summary>
    /// Value seen on the last tracked frame. Comparing against it avoids rebuilding every child
    /// every frame.
    /// </summary>
    private float m_preAlpha = 0;


    public bool updateSwitch = true;
    public List<tk2dBaseSprite> m_childrenSprite = new List<tk2dBaseSprite>();
    public List<tk2dDynamicText> m_childrenDynamicText = new List<tk2dDynamicText>();
    public List<tk2dTextMesh> m_childrenTextMesh = new List<tk2dTextMesh>();
    

    void Update()
    {

        if (updateSwitch == true)
        {
            if (!Mathf.Approximately(m_alpha, m_preAlpha))
            {
                UpdateMe();
            }

            // Only refreshed while updateSwitch is on. If m_alpha changes while the switch is off,
            // it still differs when the switch comes back on, and it is applied on that frame.
            m_preAlpha = m_alpha;
        }

    }


    void Start()
    {

        UpdateMe();
    }


    public void UpdateMe()
    {

        // Clamps into the field itself, so 1.4 is stored and applied as 1 and -0.2 as 0.
        if (m_alpha < 0)
        {
            m_alpha = 0;
        }
        if (m_alpha > 1)
        {
            m_alpha = 1;
        }
        if (m_alpha >= 0 && m_alpha <= 1)
        {
           
            foreach (var item in m_childrenSprite)
            {
                if (item != null)
                {
                    // Keeps each sprite's RGB and replaces only alpha.
                    item.color = new Color(item.color.r, item.color.g, item.color.b, m_alpha);
                }
            }
            foreach (var item in m_childrenDynamicText)
            {
                if (item != null)
                {
                    // Dynamic texts take alpha through the forced-alpha path and need a rebuild to
                    // show it.
                    item.SetForceAlphaValue(m_alpha);
                    item.ForceUpdate();
                }
            }

          
            foreach (var item in m_childrenTextMesh)
            {
                if (item)
                {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, m_alpha);
                    item.ForceBuild();
                }
            }

        }
    }


    /// <summary>
    /// Appends without clearing, so calling it twice on the same transform lists each child twice.
    /// Call ResetArray first to rebuild the lists. Inactive children are included.
    /// </summary>
    public void ParseMe(Transform trans)
    {

        m_childrenSprite.AddRange(trans.GetComponentsInChildren<tk2dBaseSprite>(true));
        m_childrenDynamicText.AddRange(trans.GetComponentsInChildren<tk2dDynamicText>(true));
        m_childrenTextMesh.AddRange(trans.GetComponentsInChildren<tk2dTextMesh>(true));

    }

    public void ResetArray()
    {

        m_childrenSprite.Clear();
        m_childrenDynamicText.Clear();
        m_childrenTextMesh.Clear();
    }

}
