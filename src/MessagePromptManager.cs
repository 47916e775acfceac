/*
 * Tracks prompt indicators by prompt type. Each MessagePromptProperty registers itself, and the
 * manager remembers the last on/off state for each type. UpdateState switches every registered
 * prompt of a type and records the value even when none is registered yet. That lets Register
 * apply the remembered state to prompts created later, and a type never set starts off. The
 * manager survives scene loads, while the prompts themselves come and go with their scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePromptManager : SingletonManager<MessagePromptManager> {

    private Dictionary<eMessagePromptType, List<MessagePromptProperty>> messagePrompts = new Dictionary<eMessagePromptType, List<MessagePromptProperty>> ();

    private Dictionary<eMessagePromptType, bool> messagePromptDatas = new Dictionary<eMessagePromptType, bool>();

    private void Awake () {
        DontDestroyOnLoad(gameObject);
    }

    public void Register (MessagePromptProperty messagePromptProperty) {
        // Lists are created lazily per type; registering the same property twice adds it twice.
        List<MessagePromptProperty> tempList = GetMessagePromptPropertys (messagePromptProperty.GetMessagePromptType ());
        if (tempList != null) {
            tempList.Add(messagePromptProperty);
        } else {
            tempList = new List<MessagePromptProperty>();
            tempList.Add(messagePromptProperty);
            messagePrompts.Add(messagePromptProperty.GetMessagePromptType(), tempList);
        }
        UpdateState(messagePromptProperty.GetMessagePromptType());
    }

    /// <summary>
    /// Removing leaves the type's list and its remembered state in place, so a later registration
    /// still receives that state.
    /// </summary>
    public void Remove (MessagePromptProperty messagePromptProperty) {
        List<MessagePromptProperty> tempList = null;
        if (messagePrompts.TryGetValue (messagePromptProperty.GetMessagePromptType (), out tempList)) {
            if (tempList.Contains(messagePromptProperty)) {
                tempList.Remove(messagePromptProperty);
            }
        }
    }

    private void UpdateState (eMessagePromptType messagePromptType) {
        if (messagePromptDatas.ContainsKey(messagePromptType)) {
            UpdateState(messagePromptType, messagePromptDatas[messagePromptType]);
        }
        else {
            UpdateState(messagePromptType, false);
        }
    }

    public void UpdateState(eMessagePromptType messagePromptType, bool stateSwitch) {
        List<MessagePromptProperty> tempList = null;
        if (messagePrompts.TryGetValue(messagePromptType, out tempList)) {
            foreach (MessagePromptProperty data in tempList) {
                data.SetState (stateSwitch);
            }
        }
        if (messagePromptDatas.ContainsKey(messagePromptType)) {
            messagePromptDatas[messagePromptType] = stateSwitch;
        }
        else {
            messagePromptDatas.Add(messagePromptType, stateSwitch);
        }
    }

    /// <summary>
    /// Returns null, not an empty list, when the type has no list yet.
    /// </summary>
    private List<MessagePromptProperty> GetMessagePromptPropertys (eMessagePromptType messagePromptType) {
        List<MessagePromptProperty> tempList = null;
        if (messagePrompts.TryGetValue (messagePromptType, out tempList)) {
            return tempList;
        }
        return null;
    }

}
