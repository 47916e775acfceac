/*
 * Drives a button's press animation and a periodic light effect, and forwards clicks by name.
 * OnDown and OnUp set buttonState and restart the "Down" or "Up" clip when an animator is
 * assigned. Update counts a timer down only while the button is up; when the timer runs out, it
 * replays "Up" from its start and rolls a new delay. OnClick sends the configured callback name to
 * messageTarget.
 */
using UnityEngine;

/// <summary>
/// 按钮事件
/// </summary>
public class ButtonEvent : MonoBehaviour
{
    /// <summary>
    /// 动画播放器
    /// </summary>
    [SerializeField]
    private Animator buttonAnimator;
    /// <summary>
    /// 回调方法
    /// </summary>
    [SerializeField]
    private string callback = string.Empty;
    /// <summary>
    /// 随机播放流光动画
    /// </summary>
    [SerializeField]
    private bool randomPlayLightAnimation = true;
    /// <summary>
    /// 信息目标对象
    /// </summary>
    [SerializeField]
    private Transform messageTarget;
    /// <summary>
    /// 流光动画剩余时间
    /// </summary>
    private float lightSurplusTime = 0;
    /// <summary>
    /// 按钮状态
    /// </summary>
    private eButtonState buttonState = eButtonState.Up;

    /// <summary>
    /// 点击事件
    /// </summary> 
    private void OnDown()
    {
        if (buttonAnimator != null)
        {
            buttonState = eButtonState.Down;
            buttonAnimator.Play("Down", 0, 0);
        }        
    }

    /// <summary>
    /// 抬起事件
    /// </summary>
    private void OnUp()
    {
        if (buttonAnimator != null)
        {
            buttonState = eButtonState.Up;
            buttonAnimator.Play("Up", 0, 0);
        }        
    }

    private void Update()
    {
        if (buttonState == eButtonState.Up)
        {
            lightSurplusTime -= Time.deltaTime;
        }
        // lightSurplusTime starts at 0, so the first Update replays the clip at once.
        if (lightSurplusTime <= 0)
        {
            UpdateRandomPlayLightAnimation();
            // Both bounds are ints, so Random.Range returns a whole 5 to 9 seconds and never 10.
            lightSurplusTime = Random.Range(5, 10);
        }
    }

    /// <summary>
    /// 更新随机播放流光动画
    /// </summary>
    private void UpdateRandomPlayLightAnimation()
    {
        if (randomPlayLightAnimation && buttonState == eButtonState.Up && buttonAnimator != null)
        {
            buttonAnimator.Play("Up", 0, 0);
        }
    }

    /// <summary>
    /// 按键事件
    /// </summary>
    private void OnClick()
    {
        // SendMessage calls the method of that name on the components of messageTarget; an empty
        // name or a missing target skips the call.
        if (string.IsNullOrEmpty(callback) == false && messageTarget != null)
        {
            messageTarget.SendMessage(callback);
        }
    }  

    /// <summary>
    /// 释放
    /// </summary>
    private void OnRelease()
    {
        
    }

    /// <summary>
    /// 按钮状态
    /// </summary>
    private enum eButtonState
    {
        Up = 0,
        Down = 1
    }
}
