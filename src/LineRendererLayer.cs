/*
 * Keeps the Renderer's sorting order and a serialized field in step, so the order can be set from
 * the inspector or from code. The renderer is looked up lazily and cached. Because the component
 * also runs in edit mode, Update pushes the field onto the renderer every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererLayer : MonoBehaviour
{
    private Renderer _cachedRenderer;
    private Renderer CachedRenderer {
         get
         {
            // GetComponent runs only while the cache is empty, so later reads cost nothing.
            if (_cachedRenderer == null) { _cachedRenderer = GetComponent<Renderer>(); }
            return _cachedRenderer;
         } }

    [SerializeField]
    protected int sortingOrder;

    public int SortingOrder 
    { 
        get{ return CachedRenderer.sortingOrder; }
        // Writes both the field and the renderer, so the next Update does not put the old value
        // back.
        set{ this.UpdateLayer(value); } 
    }

    void Awake()
    {
        // The renderer's current order replaces whatever was serialized in the field when the
        // component wakes.
        sortingOrder = CachedRenderer.sortingOrder;
        CachedRenderer.sortingOrder = sortingOrder;
    }

    void Update()
    {
        this.UpdateLayer(sortingOrder);
    }

    void UpdateLayer(int sortingOrder)
    {
        // Only writes when the value differs, so steady frames leave the renderer alone.
        if (this.CachedRenderer.sortingOrder != sortingOrder) {

            this.sortingOrder = sortingOrder;
            this.CachedRenderer.sortingOrder = sortingOrder;
            
        }
    }
}
