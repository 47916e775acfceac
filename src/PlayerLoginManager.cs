/*
 * Defines the reply codes for the login requests and the manual login form that uses them. Each
 * LateUpdate, the form checks the typed phone number, shows or hides the send-code button, and
 * counts down the wait before another code may be sent. Sending a code and logging in are separate
 * server requests. A successful login saves the number and code locally, passes the player id to
 * LoginManager.GetPlayerInfo and hides the form.
 */
using System;
using Joker.JokerJson;
using Joker.Network;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 登录代码
/// </summary>
public class LoginCode
{

    // 登录成功
    public const int Success = 200;

    // 账号不存在
    public const int AccountNotExist = 1001;

    // 验证码错误
    public const int VerificationCodeError = 1010;

    // 操作频率过快
    public const int OperationFrequencyTooFast = 1009;

    // 验证码不存在
    public const int VerificationCodeNotExist = 1011;
}

/// <summary>
/// Needs LoginManager.Instance to exist when a login succeeds, because both the next step and
/// CloseEvent go through it.
/// </summary>
public class PlayerLoginManager : MonoBehaviour
{
    [SerializeField]
    private tk2dUIDynamicTextInput textPhoneNumber;

    [SerializeField]
    private tk2dDynamicText textPhoneNumberPrompt;

    [SerializeField]
    private GameObject buttonSendVerificationCode;

    [SerializeField]
    private tk2dUIDynamicTextInput textVerificationCode;

    [SerializeField]
    private tk2dDynamicText textVerificationCodePrompt;

    [SerializeField]
    private GameObject iconVerificationCode;

    /// <summary>
    /// Seconds left before another code can be sent; at zero or below, the send button may appear.
    /// </summary>
    private float currentVerificationCodeTime;

    /// <summary>
    /// Countdown length in seconds, applied after a successful send.
    /// </summary>
    private int verificationCodeTime = 60;

    private void LoginEvent()
    {
        // 检查数据合法性
        if (string.IsNullOrEmpty(textPhoneNumber.GetInputText()))
        {
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhoneNumberError);
            return;
        }

        // 检查验证码合法性
        if (string.IsNullOrEmpty(textVerificationCode.GetInputText()))
        {
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
            return;
        }

        // Both fields only have to be non-empty here. After a 1.5 s delay, the typed values are
        // sent.
        LoadingManager.Instance.Open();

        CountdownManager.Instance.StartCountdown(1.5f, () =>
        {
            // 发送请求
            DebugManager.Log("开始登录");

            JsonObject tSendData = new JsonObject();
            tSendData.Add("phoneNumber", textPhoneNumber.GetInputText());
            tSendData.Add("verifyCode", textVerificationCode.GetInputText());

            JokerNetwork.Send("connector.entryHandler.login", tSendData, (jsonObject) =>
            {
                LoginResult(jsonObject);
            });
        });
    }

    private void LoginResult(JsonObject jsonObject)
    {
        // The loading overlay closes as soon as any reply arrives.
        LoadingManager.Instance.Close();

        DebugManager.Log("登录完毕:" + jsonObject.ToString());

        if (JokerNetwork.CheckDataLegitimacy(jsonObject))
        {
            int tCode = Convert.ToInt32(jsonObject["code"]);
            switch (tCode)
            {
                case LoginCode.Success:
                    // Saved so that LoginManager can log in with them automatically on the next
                    // start.
                    LocalDataManager.SetPhoneNumber(textPhoneNumber.GetInputText());
                    LocalDataManager.SetVerificationCode(textVerificationCode.GetInputText());

                    string tPlayerId = Convert.ToString(jsonObject["playerId"]);
                    // Player info and the scene switch continue in LoginManager, and this form is
                    // then hidden.
                    LoginManager.Instance.GetPlayerInfo(tPlayerId);

                    CloseEvent();

                    DebugManager.Log("登录成功！保存数据，电话号码：" + LocalDataManager.GetPhoneNumber());
                    break;
                case LoginCode.AccountNotExist:
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.AccountNotExist);
                    break;
                case LoginCode.VerificationCodeError:
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
                    break;
                default:
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.LoginFailure);
                    break;
            }

            LoadingManager.Instance.Close();
        }
        else
        {
            // An invalid reply shows the generic login failure prompt.
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.LoginFailure);
        }
    }

    /// <summary>
    /// UpdateVerificationCodeTime runs last, so while the countdown is active its text replaces the
    /// format warning set by CheckPhoneNumber.
    /// </summary>
    private void LateUpdate()
    {
        CheckPhoneNumber();
        CheckVerificationCode();

        UpdateVerificationCodeTime();
    }

    /// <summary>
    /// 检查手机号码
    /// </summary>
    private void CheckPhoneNumber()
    {
        if (string.IsNullOrEmpty(textPhoneNumber.GetInputText()) || textPhoneNumber.GetInputText().Length == 0) // 判空
        {
            textPhoneNumberPrompt.transform.parent.gameObject.SetActive(false);
            buttonSendVerificationCode.SetActive(false);
            return;
        }

        // Valid means exactly 11 characters, all digits: 13800138000 passes, 1380013800a fails the
        // pattern, and 123 fails the length check.
        if (textPhoneNumber.GetInputText().Length != 11 || !Regex.IsMatch(textPhoneNumber.GetInputText(), "^[0-9]*$")) // 检查手机号码是否合法
        {
            textPhoneNumberPrompt.transform.parent.gameObject.SetActive(true);
            textPhoneNumberPrompt.SetText("手机号码不符合规范！");
            buttonSendVerificationCode.SetActive(false);
            return;
        }

        // During the countdown, the prompt panel stays visible to show the remaining time and the
        // send button is hidden.
        if (currentVerificationCodeTime <= 0) // 发送验证码提示
        {
            textPhoneNumberPrompt.transform.parent.gameObject.SetActive(false);

            buttonSendVerificationCode.SetActive(true);
        }
        else
        {
            textPhoneNumberPrompt.transform.parent.gameObject.SetActive(true);

            buttonSendVerificationCode.SetActive(false);
        }
    }

    /// <summary>
    /// 检查验证码
    /// </summary>
    private void CheckVerificationCode()
    {
    }

    /// <summary>
    /// 更新倒计时
    /// </summary>
    private void UpdateVerificationCodeTime()
    {
        if (currentVerificationCodeTime > 0)
        {
            currentVerificationCodeTime -= Time.deltaTime;

            // The remaining time is truncated to whole seconds: 59.7 shows 59, and the last
            // fraction below 1 shows 0. Once the time reaches zero, the text stops changing and
            // CheckPhoneNumber hides the panel.
            textPhoneNumberPrompt.SetText(((int)currentVerificationCodeTime).ToString() + "秒后可以重新发送");
        }
    }

    private void SendVerificationCode()
    {
        LoadingManager.Instance.Open();

        // A callback left from an earlier request on the same route is removed first.
        JokerNetwork.RemoveSendCallback("logic.playerHandler.GetVerifyCodeLogin");

        JsonObject tSendData = new JsonObject();
        tSendData.Add("phoneNumber", textPhoneNumber.GetInputText());

        JokerNetwork.Send("logic.playerHandler.GetVerifyCodeLogin", tSendData, (jsonObject) =>
        {
            // A timed-out reply is handled separately. Otherwise the code selects the prompt, and
            // only Success starts the 60 s countdown.
            if (!JokerNetwork.CheckTimeout(jsonObject))
            {
                int tCode = Convert.ToInt32(jsonObject["code"]);
                switch (tCode)
                {
                    case LoginCode.Success:
                        DebugManager.LogError(jsonObject.ToString());
                        currentVerificationCodeTime = verificationCodeTime;
                        break;
                    case LoginCode.AccountNotExist:
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.AccountNotExist);
                        break;
                    case LoginCode.OperationFrequencyTooFast:
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OperationFrequencyTooFast);
                        break;
                    case LoginCode.VerificationCodeError:
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
                        break;
                    // A missing code is reported with the same prompt as a wrong code.
                    case LoginCode.VerificationCodeNotExist:
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
                        break;
                    default:
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeSendFailure);
                        break;
                }
            }
            else
            {
                // After a timeout, the callback for this route is dropped again.
                JokerNetwork.RemoveSendCallback("logic.playerHandler.GetVerifyCodeLogin");

                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
            }

            // The loading overlay closes for every reply.
            LoadingManager.Instance.Close();
        });
    }

    private void CloseEvent()
    {
        LoginManager.Instance.CloseLogin();
    }
}
