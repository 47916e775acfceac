/*
 * Opens prompt "46" through the PromptBoxManager singleton and waits for the Ask box. It checks
 * that a text child shows the message filled with 100 and 2000, then confirms and checks that the
 * callback received Confirm.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PromptTests : World
    {
        [Fact]
        public void OpenFillsTheAskBoxText()
        {
            // The editor's part: the Ask prefab carries its box component.
            Transform prefab = (Transform)Resources.Load("Prefab/Public/PromptBox/Ask", typeof(Transform));
            if (!prefab.GetComponent<PromptBoxPropertyByAsk>()) prefab.gameObject.AddComponent<PromptBoxPropertyByAsk>();
            ePromptBoxOperationType? answer = null;

            // The '#'-separated arguments "100" and "2000" fill the message in that order.
            SingletonManager<PromptBoxManager>.Instance.Open("46", "100#2000", op => answer = op);
            RunUntil(() => Object.FindObjectOfType<PromptBoxPropertyByAsk>() != null);

            PromptBoxPropertyByAsk box = Object.FindObjectOfType<PromptBoxPropertyByAsk>();
            Assert.Contains(box.GetComponentsInChildren<tk2dDynamicText>(), t => t.Text == "花费100元宝购买2000金币？");
            // SendMessage runs ConfirmEvent at once, so the answer is set before the assertion.
            box.SendMessage("ConfirmEvent");
            Assert.Equal(ePromptBoxOperationType.Confirm, answer);
        }
    }
}
