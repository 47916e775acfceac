/*
 * Stores its index in the manager's item array and forwards select and release to
 * ScrollMenuManager.Instance with that index.
 */
using UnityEngine;

public class ScrollMenuProperty : MonoBehaviour {

    int itemIndex;

    public void Initial(int itemIndex) {
        this.itemIndex = itemIndex;
    }

    private void SelectEvent() {
        ScrollMenuManager.Instance.SelectEvent(itemIndex);
    }

    private void ReleaseEvent() {
        ScrollMenuManager.Instance.ReleaseEvent(itemIndex);
    }

    public void MoveEvent() {
    }

}
