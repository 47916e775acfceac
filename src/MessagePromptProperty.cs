/*
 * Shows or hides promptObject on the manager's command. Start sets the sprite's sorting order and
 * registers, which immediately applies the remembered state for its type. OnDestroy unregisters.
 */
using UnityEngine;

public class MessagePromptProperty : MonoBehaviour {

    [SerializeField]
    private eMessagePromptType messagePromptType;

	[SerializeField]
	private int layerValue;

	[SerializeField]
	private GameObject promptObject;

    [SerializeField]
    private tk2dBaseSprite promptPoint;

    public eMessagePromptType GetMessagePromptType() {
        return messagePromptType;
    }

	private void Start () {
		promptPoint.SortingOrder = layerValue;
        SingletonManager<MessagePromptManager>.Instance.Register (this);
	}

    public void SetState (bool stateSwitch) {
        promptObject.SetActive(stateSwitch);
    }

	private void OnDestroy () {
        SingletonManager<MessagePromptManager>.Instance.Remove (this);
	}

}
