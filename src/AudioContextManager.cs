/// <summary>
/// 音效上下文管理器
/// </summary>
public class AudioContextManager
{
    //战斗上下文
    public static string Battle_Background_1 = AudioDefine.eAudioScene.Battle.ToString() + "_Background_1";
    /// <summary>
    /// Each key is the scene enum's member name plus a suffix; for example "Battle" +
    /// "_Background_2" gives "Battle_Background_2". AudioManager.Play looks the key up as an
    /// audioName row of the audio table and loads it from Resources/Audio.
    /// </summary>
    public static string Battle_Background_2 = AudioDefine.eAudioScene.Battle.ToString() + "_Background_2";
    public static string Battle_Countdown = AudioDefine.eAudioScene.Battle.ToString() + "_Countdown";
    public static string Battle_Countdown_Go = AudioDefine.eAudioScene.Battle.ToString() + "_Countdown_Go";
    public static string Battle_ChangeQuestion = AudioDefine.eAudioScene.Battle.ToString() + "_ChangeQuestion";
    public static string Battle_Correct = AudioDefine.eAudioScene.Battle.ToString() + "_Correct";
    public static string Battle_Wrong = AudioDefine.eAudioScene.Battle.ToString() + "_Wrong";
    public static string Battle_Victory = AudioDefine.eAudioScene.Battle.ToString() + "_Victory";
    public static string Battle_Failure = AudioDefine.eAudioScene.Battle.ToString() + "_Failure";
    public static string Battle_Timeout = AudioDefine.eAudioScene.Battle.ToString() + "_Timeout";
    public static string Battle_AddScore = AudioDefine.eAudioScene.Battle.ToString() + "_AddScore";

    //全局上下文
    public static string Public_DesplayUI = AudioDefine.eAudioScene.Public.ToString() + "_DesplayUI";
    /// <summary>
    /// AudioManager keeps Public rows in every audio scene, so these keys work anywhere.
    /// </summary>
    public static string Public_Button = AudioDefine.eAudioScene.Public.ToString() + "_Button";

    //登录上下文
    public static string Login_Background = AudioDefine.eAudioScene.Login.ToString() + "_Background";

    //大厅上下文
    public static string Lobby_Background_1 = AudioDefine.eAudioScene.Lobby.ToString() + "_Background_1";
    /// <summary>
    /// GameAudioManager builds the two lobby background names itself with Random.Range, so renaming
    /// them means changing that code too.
    /// </summary>
    public static string Lobby_Background_2 = AudioDefine.eAudioScene.Lobby.ToString() + "_Background_2";
    public static string Lobby_ChangeRole = AudioDefine.eAudioScene.Lobby.ToString() + "_ChangeRole";
    public static string Lobby_ButtonStart = AudioDefine.eAudioScene.Lobby.ToString() + "_ButtonStart";
    public static string Lobby_SeachPlayer = AudioDefine.eAudioScene.Lobby.ToString() + "_SeachPlayer";

}
