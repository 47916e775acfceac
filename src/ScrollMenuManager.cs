/*
 * Coordinates a row of scroll menu items. On Start it publishes itself as Instance and gives each
 * item its index, and items report presses and releases back by that index. While a selection is
 * active, Update calls MoveEvent every frame. Pointer positions come from ResolutionManager in
 * centered reference coordinates.
 */
using UnityEngine;

public class ScrollMenuManager : MonoBehaviour {

    public static ScrollMenuManager Instance;

    [SerializeField]
    ScrollMenuProperty[] scrollItems;

    [SerializeField]
    Vector2 centerScale = Vector2.one;
    [SerializeField]
    Vector2 leftScale = Vector2.one;
    [SerializeField]
    Vector2 rightScale = Vector2.one;

    [SerializeField]
    Vector2 centerPosition = Vector2.zero;
    [SerializeField]
    Vector2 leftPosition = Vector2.zero;
    [SerializeField]
    Vector2 rightPosition = Vector2.zero;

    bool selectSwitch = false;
    Vector2 selectPosition;//选择位置
    Vector2 releasePosition;//释放位置
    Vector2 fingerPosition;//手指位置
    float fingerMoveLength;//手指移动距离

    Vector2 moveTargetPosition;
    Vector2 moveTargetScale;
    float positionSmoothTime = 0.1f;//目标位置平滑时间
    Vector3 positionVelocity = Vector3.zero;//目标位置平滑速度
    float scaleSmoothTime = 0.1f;//目标缩放平滑时间
    Vector3 scaleVelocity = Vector3.zero;//目标缩放平滑速度

    private void Start() {
        // Instance is set in Start rather than Awake, so an item that reports before this runs
        // finds it null.
        Initial();
    }

    void Initial() {
        Instance = this;
        for (int i = 0; i < scrollItems.Length; i++) {
            scrollItems[i].Initial(i);
        }
    }

    public void SelectEvent(int itemIndex) {
        selectSwitch = true;
        selectPosition = ResolutionManager.GetMousePosition();
        Debug.Log("选中了：" + itemIndex);
    }

    void MoveEvent() {
    }
    public void ReleaseEvent(int itemIndex) {
        releasePosition = ResolutionManager.GetMousePosition();

    }

    private void Update() {
        if (selectSwitch) {
            MoveEvent();
        }

    }

    private void OnDestroy() {
        // Clears the static reference so it does not keep pointing at a destroyed manager.
        Instance = null;
    }

}
