using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

#if !(UNITY_IPHONE || UNITY_ANDROID) || UNITY_EDITOR
using Spine;
#endif

[AddComponentMenu("2D Toolkit/tk2dSpineLayer"), ExecuteInEditMode]
public class tk2dSpineLayer : MonoBehaviour
{
    //渲染对象属性集合
    public List<SpineProperty> rendererPropertys;
    private int lastLayer;//上次的层级值
    [SerializeField]
    protected int renderLayer;

    #region Unity回调
    void Awake()
    {
        Initial();
    }
		
    void Initial()
    {
        lastLayer = renderLayer;
        rendererPropertys = new List<SpineProperty>();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            SpineProperty spineProperty = new SpineProperty();
            spineProperty.cachedRenderer = renderer;
            spineProperty.rendererLayer = spineProperty.cachedRenderer.sortingOrder;
            rendererPropertys.Add(spineProperty);
        }
        SpineSort();
    }
    #endregion

    #region
    //SpineProperty排序
    void SpineSort()
    {
        SpineProperty tempSpineProperty = null;
        for (int i = rendererPropertys.Count; i > 0; i--)
        {
            for (int j = 0; j < i - 1; j++)
            {
                if (rendererPropertys[j].rendererLayer > rendererPropertys[j + 1].rendererLayer)
                {
                    tempSpineProperty = rendererPropertys[j];
                    rendererPropertys[j] = rendererPropertys[j + 1];
                    rendererPropertys[j + 1] = tempSpineProperty;
                }
            }
        }
    }

    //层级发生变化时，进行改变
    void UpdateLayer()
    {
        int tempLayer = renderLayer;
        for (int i = 0; i < rendererPropertys.Count; i++)
        {
            rendererPropertys[i].cachedRenderer.sortingOrder = tempLayer;
            rendererPropertys[i].rendererLayer = tempLayer;
            tempLayer++;
        }
    }
    #endregion

    /// <summary>
    /// 渲染器的属性
    /// </summary>
    [System.Serializable]
    public class SpineProperty
    {
        public Renderer cachedRenderer;//渲染的属性值
        public int rendererLayer;//渲染层级
    }


    // Update is called once per frame
    void Update()
    {
        if (renderLayer != lastLayer)
        {
            lastLayer = renderLayer;
            UpdateLayer();
        }
    }
}
