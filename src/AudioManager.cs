/*
 * Plays named sounds, keeping for each sound a pool of AudioSource components on one shared
 * GameObject. Awake sets the audio scene from the current scene and keeps that scene's and
 * Public's table rows. It preloads active rows not flagged isUseLoad; other rows load from
 * Resources/Audio on first Play. Each AudioSourceBuffer reuses an idle source or adds one, so
 * overlapping plays get separate components. Source volume is the row's default times a per-type
 * level held by the manager. Pause and resume set pitch, and OnDestroy empties the tables and
 * unloads clips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频属性
/// </summary>
public class AudioProperty
{
    public AudioDefine.eAudioType audioType;    //音频类型
    public string audioName;   //音频名称
    public bool isLoop;      //是否循环
    public float defaultVolume; //默认音量
    /// <summary>
    /// Only active rows are loaded. An inactive row stays in the property table, so a Play of it is
    /// reported as not active rather than unknown.
    /// </summary>
    public bool isActive; //是否激活

    public AudioProperty(AudioDefine.eAudioType audioType, string audioName, bool isLoop, float defaultVolume,bool isActive)
    {
        this.audioType = audioType;
        this.audioName = audioName;
        this.isLoop = isLoop;
        this.defaultVolume = defaultVolume;
        this.isActive = isActive;
    }
}

/// <summary>
/// 声音缓存
/// </summary>
public class AudioSourceBuffer
{
    /// <summary>
    /// Every AudioSource created for this clip. Sources are reused when idle and only dropped by
    /// Clear.
    /// </summary>
    private List<AudioSource> audioSources; //声音组件列表
    /// <summary>
    /// The GameObject the sources are added to; taken from the manager if null.
    /// </summary>
    private GameObject audioObject; //节点对象
    private AudioDefine.eAudioType audioType;//音频类型
    private AudioClip audioClip; //声音片段
    private bool loopSwitch; //循环开关
    private float defaultAudioVolume; //默认音量
    /// <summary>
    /// Per-type level from the manager, multiplied with defaultAudioVolume to give the source
    /// volume.
    /// </summary>
    private float audioVolume; //当前音量
    private float audioPitch; //音调变化
    /// <summary>
    /// Written to AudioSource.spatialBlend, where 0 is fully 2D and 1 fully 3D.
    /// </summary>
    private float panLevel; //声道

    /// <summary>
    /// Sources frozen by Pause, so that Resume restarts only those.
    /// </summary>
    private List<AudioSource> pauseAudioSources; //暂停声源

    public AudioSourceBuffer(GameObject audioObject, AudioDefine.eAudioType audioType, AudioClip audioClip, bool loopSwitch, float defaultAudioVolume, float audioVolume, float audioPitch, float panLevel)
    {
        // The list is always null in a new object, so a fresh list is made here.
        if (audioSources == null)
        {
            audioSources = new List<AudioSource>();
        }
        this.audioObject = audioObject;
        this.audioType = audioType;
        this.audioClip = audioClip;
        this.loopSwitch = loopSwitch;
        this.defaultAudioVolume = defaultAudioVolume;
        this.audioVolume = audioVolume;
        this.audioPitch = audioPitch;
        this.panLevel = panLevel;
    }

    /// <summary>
    /// 获取音频类型
    /// </summary>
    /// <returns></returns>
    public AudioDefine.eAudioType GetAudioType()
    {
        return this.audioType;
    }

    /// <summary>
    /// 创建声音组件
    /// </summary>
    private AudioSource CreateAudioSource()
    {
        if (audioObject == null)
        {
            // Falls back to the manager's own GameObject when none was given.
            audioObject = AudioManager.Instance.GetAudioManager();
        }
        // Each call adds another component; GetAudioSource calls this only when no idle source
        // exists.
        AudioSource audioSource = audioObject.AddComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.loop = loopSwitch;
        audioSource.volume = GetPlayVolume();
        audioSource.pitch = audioPitch;
        audioSource.spatialBlend = panLevel;
        audioSources.Add(audioSource);
        return audioSource;
    }

    /// <summary>
    /// 获取播放音量
    /// </summary>
    private float GetPlayVolume()
    {
        // Example: a row default of 0.8 and a music level of 0.5 give 0.4.
        return this.defaultAudioVolume * this.audioVolume;
    }

    /// <summary>
    /// 播放
    /// </summary>
    public void Play()
    {
        // Audio at level 0, or with a default of 0, is skipped without creating a source. Music
        // always plays, so a muted track is already running when its level is raised later.
        if ((audioVolume > 0 && defaultAudioVolume > 0) || this.audioType == AudioDefine.eAudioType.Music)
        {
            AudioSource audioSource = GetAudioSource();
            audioSource.Play();
        }
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        if (audioSources != null && audioSources.Count > 0)
        {
            foreach (AudioSource item in audioSources)
            {
                if (item != null && item.isPlaying)
                {
                    item.Stop();
                    // Restores the configured pitch, since Pause sets it to 0 and a reused source
                    // would otherwise stay frozen.
                    item.pitch = audioPitch;
                }
            }
        }
        if (pauseAudioSources != null)
        {
            pauseAudioSources.Clear();
        }
    }
    public void Pause()
    {
        if (pauseAudioSources == null)
        {
            pauseAudioSources = new List<AudioSource>();
        }

        if (audioSources != null && audioSources.Count > 0)
        {
            foreach (AudioSource item in audioSources)
            {
                if (item != null && item.isPlaying)
                {
                    // Pitch 0 freezes playback while isPlaying stays true. GetAudioSource
                    // therefore does not take the source as idle, and Resume can still find it.
                    item.pitch = 0;
                    pauseAudioSources.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// 继续
    /// </summary>
    public void Resume()
    {
        if (pauseAudioSources == null)
        {
            pauseAudioSources = new List<AudioSource>();
        }

        // Sources stopped since the pause are skipped. Those still playing get pitch 1, not the
        // stored audioPitch.
        foreach (AudioSource item in pauseAudioSources)
        {
            if (item != null && item.isPlaying)
            {
                item.pitch = 1;
            }
        }

        // Clearing the list means a second Resume does nothing.
        pauseAudioSources.Clear();
    }

    /// <summary>
    /// 获取批量空闲声源
    /// </summary>
    public AudioSource GetAudioSource()
    {
        if (audioSources != null && audioSources.Count > 0)
        {
            foreach (AudioSource item in audioSources)
            {
                // The first idle source wins; paused sources still count as playing and are not
                // reused.
                if (item != null && !item.isPlaying)
                {
                    return item;
                }
            }
        }
        return CreateAudioSource();
    }

    /// <summary>
    /// 设置音量
    /// </summary>
    public void SetVolume(float audioVolume)
    {
        // Stores the level for sources created later and updates every existing one.
        this.audioVolume = audioVolume;
        if (audioSources != null && audioSources.Count > 0)
        {
            foreach (AudioSource item in audioSources)
            {
                if (item != null)
                {
                    item.volume = GetPlayVolume();
                }
            }
        }
    }

    /// <summary>
    /// 获取音效时长
    /// </summary>
    public float GetAudioTime()
    {
        // Gives the length of the clip on the first source, or 0 if the sound has never played,
        // since sources are only created on play.
        if (audioSources.Count > 0)
        {
            return audioSources[0].clip.length;
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// 清除所有声源
    /// </summary>
    public void Clear()
    {
        // Only forgets the sources; the components remain on the GameObject.
        audioSources.Clear();
    }
}

/// <summary>
/// 声音管理器
/// </summary>
public class AudioManager : SingletonManager<AudioManager>
{
    /// <summary>
    /// Shared host for all sources, cached on the first GetAudioManager call.
    /// </summary>
    private GameObject audioManager;
    /// <summary>
    /// Rows for this scene and Public, keyed by audioName; used to load sounds on demand.
    /// </summary>
    private Dictionary<string, AudioProperty> audioPropertys = new Dictionary<string, AudioProperty>(); //音乐音效属性集合
    /// <summary>
    /// Loaded sounds by name; a name is added once its clip has been found.
    /// </summary>
    private Dictionary<string, AudioSourceBuffer> audioTables = new Dictionary<string, AudioSourceBuffer>(); //声音源缓存
    /// <summary>
    /// Every clip loaded, kept so that Release can unload them.
    /// </summary>
    private ArrayList audioClips = new ArrayList(); //声音链接集合
    public float audioVolume; //音效音量
    public float musicVolume; //音乐音量

    /// <summary>
    /// 获取音效音量
    /// </summary>
    public float GetAudioVolume()
    {
        return this.audioVolume;
    }
    /// <summary>
    /// 设置音效音量
    /// </summary>
    public void SetAudioVolume(float audioVolume)
    {
        this.audioVolume = audioVolume;
    }

    /// <summary>
    /// 获取音乐音量
    /// </summary>
    public float GetMusicVolume()
    {
        return this.musicVolume;
    }
    /// <summary>
    /// 设置音乐音量
    /// </summary>
    public void SetMusicVolume(float musicVolume)
    {
        this.musicVolume = musicVolume;
    }

    private void Awake()
    {
        //设置当前场景
        if (GameSceneManager.IsScene("Scene_Login"))
        {
            // Scenes not matched here keep the previous audio scene, which is Login until
            // something sets it, as Login is the enum's first member.
            AudioDataManager.audioScene = AudioDefine.eAudioScene.Login;
        }
        else if (GameSceneManager.IsScene("Scene_Lobby"))
        {
            AudioDataManager.audioScene = AudioDefine.eAudioScene.Lobby;
        }
        else if (GameSceneManager.IsScene("Scene_Battle") || GameSceneManager.IsScene("Scene_BattleByPractice") || GameSceneManager.IsScene("Scene_Watch"))
        {
            AudioDataManager.audioScene = AudioDefine.eAudioScene.Battle;
        }

        //初始化音频
        AudioLoad();


        //默认启动音量
        SetVolume(AudioDefine.eAudioType.Audio, LocalDataManager.GetAudioVolume());
        // The stored levels are applied after AudioLoad so the preloaded buffers get the saved
        // audio and music levels.
        SetVolume(AudioDefine.eAudioType.Music, LocalDataManager.GetMusicVolume());
    }

    /// <summary>
    /// 获取声音管理器
    /// </summary>
    public GameObject GetAudioManager()
    {
        if (audioManager == null)
        {
            audioManager = AudioManager.Instance.gameObject;
            // Assigning a tag requires "AudioManager" to be defined in the project's tag list.
            audioManager.tag = "AudioManager";
            //默认启动音量
            SetVolume(AudioDefine.eAudioType.Audio, LocalDataManager.GetAudioVolume());
            SetVolume(AudioDefine.eAudioType.Music, LocalDataManager.GetMusicVolume());

            DebugManager.Log("当前音效音量：" + LocalDataManager.GetAudioVolume());
            DebugManager.Log("当前音乐音量：" + LocalDataManager.GetMusicVolume());
        }
        return audioManager;
    }

    //初始化加载音频
    private void AudioLoad()
    {
        List<LocalData_AudioBean> audioDatas = LocalData_AudioManager.GetAudios();
        audioPropertys.Clear();
        if (audioDatas != null && audioDatas.Count > 0)
        {
            foreach (LocalData_AudioBean item in audioDatas)
            {
                // Rows match on the enum name as a string, so a row's audioScene must equal a name
                // such as "Battle" or "Public" exactly.
                if (item.audioScene.Equals(AudioDataManager.audioScene.ToString()) || item.audioScene.Equals(AudioDefine.eAudioScene.Public.ToString()))
                {
                    // A repeated audioName keeps the first row and logs the others.
                    if (!audioPropertys.ContainsKey(item.audioName))
                    {
                        AudioProperty audioProperty = new AudioProperty(item.audioType, item.audioName, item.isLoop, item.defaultVolume, item.isActive);
                        // Active rows without isUseLoad are loaded now; the rest wait for their
                        // first Play.
                        if (!item.isUseLoad && item.isActive)
                        {
                            AudioLoad(audioProperty.audioType, audioProperty.audioName, audioProperty.isLoop, audioProperty.defaultVolume);
                        }
                        audioPropertys.Add(audioProperty.audioName, audioProperty);
                    }
                    else
                    {
                        DebugManager.LogError("声音：" + item.audioName + "已存在，请检查声音数据表！");
                    }
                }
            }
        }
        else
        {
            DebugManager.Log("声音列表为空，请检查数据表！");
        }

        if (audioPropertys != null && audioPropertys.Count <= 0)
        {
            DebugManager.Log("当前场景声音列表为空，请检查数据表！");
        }
    }

    /// <summary>
    /// 加载声音
    /// </summary>
    /// <param name="audioName">音摩名称</param>
    private void AudioLoad(string audioName, Action<bool> callBack)
    {
        // Unknown and inactive names both end in callBack(false), which Play turns into
        // callBack(null).
        if (audioPropertys.ContainsKey(audioName))
        {
            AudioProperty audioProperty = audioPropertys[audioName];
            if (audioProperty.isActive)
            {
                // On-demand loads use pitch 1 and pan 0, the same values preloading gets from the
                // defaults.
                AudioLoad(audioProperty.audioType, audioProperty.audioName, audioProperty.isLoop, audioProperty.defaultVolume, 1, 0, callBack);
            }
            else
            {
                DebugManager.Log("声音：" + audioName.ToString() + "未激活，请检查数据表！");
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }
        else
        {
            DebugManager.Log("没有声音：" + audioName.ToString() + "，请检查数据表！");
            if (callBack != null)
            {
                callBack(false);
            }
        }
    }

    /// <summary>
    /// 加载声音
    /// </summary>
    private void AudioLoad(AudioDefine.eAudioType audioType, string audioName, bool loopSwitch, float defaultVolume, float audioPitch = 1f, float panLevel = 0, Action<bool> callBack = null)
    {
        // A name that is already loaded reports false. Play only reaches this method for names not
        // yet in audioTables.
        if (!CheckAudioExist(audioName))
        {
            AudioClip audioClip = (AudioClip)Resources.Load("Audio/" + audioName);
            if (audioClip != null)
            {
                audioClips.Add(audioClip);
                float volume = 0;
                // The buffer starts with the manager's current level for its type.
                if (audioType == AudioDefine.eAudioType.Audio)
                {
                    volume = audioVolume;
                }
                else
                {
                    volume = musicVolume;
                }
                AudioSourceBuffer audioSourceBuffer = new AudioSourceBuffer(GetAudioManager(), audioType, audioClip, loopSwitch, defaultVolume, volume, audioPitch, panLevel);
                audioTables.Add(audioName, audioSourceBuffer);
                if (callBack != null)
                {
                    callBack(true);
                }
            }
            else
            {
                DebugManager.Log("没有声音：" + audioName.ToString() + "，请检查资源文件！");
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }
        else
        {
            if (callBack != null)
            {
                callBack(false);
            }
        }
    }

    /// <summary>
    /// 验证是否存在
    /// </summary>
    private bool CheckAudioExist(string audioName)
    {
        return audioTables.ContainsKey(audioName);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void Play(string audioName)
    {
        Play(audioName, null);
    }

    /// <summary>
    /// 播放音效(带回调)
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void Play(string audioName, Action<AudioSourceBuffer> callBack)
    {
        // A loaded sound plays at once and the callback gets its buffer. Otherwise the sound is
        // loaded first, and the callback runs synchronously inside AudioLoad.
        if (audioTables.ContainsKey(audioName))
        {
            AudioSourceBuffer audioSourceBuffer = audioTables[audioName];
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Play();
            }
            if (callBack != null)
            {
                callBack(audioSourceBuffer);
            }
        }
        else
        {
            AudioLoad(audioName, (bool loadResult) =>
            {
                if (loadResult)
                {
                    AudioSourceBuffer audioSourceBuffer = audioTables[audioName];
                    if (audioSourceBuffer != null)
                    {
                        audioSourceBuffer.Play();
                    }
                    if (callBack != null)
                    {
                        callBack(audioSourceBuffer);
                    }
                }
                else if (callBack != null)
                {
                    // A failed load hands null to the callback.
                    callBack(null);
                }
            });
        }
    }

    /// <summary>
    /// 停止播放音效
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void Stop(string audioName)
    {
        if (audioTables.ContainsKey(audioName))
        {
            AudioSourceBuffer audioSourceBuffer = audioTables[audioName];
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Stop();
            }
        }
        else
        {
            DebugManager.Log("没有音效：" + audioName.ToString());
        }
    }
    /// <summary>
    /// 停止所有声音
    /// </summary>
    public void Stop()
    {
        foreach (KeyValuePair<string, AudioSourceBuffer> item in audioTables)
        {
            AudioSourceBuffer audioSourceBuffer = item.Value;
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Stop();
            }
        }
    }

    /// <summary>
    /// 暂停所有声音
    /// </summary>
    public void Pause()
    {
        foreach (KeyValuePair<string, AudioSourceBuffer> item in audioTables)
        {
            AudioSourceBuffer audioSourceBuffer = item.Value;
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Pause();
            }
        }
    }

    /// <summary>
    /// 继续播放所有声音
    /// </summary>
    public void Resume()
    {
        foreach (KeyValuePair<string, AudioSourceBuffer> item in audioTables)
        {
            AudioSourceBuffer audioSourceBuffer = item.Value;
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Resume();
            }
        }
    }

    /// <summary>
    /// 暂停声音
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void Pause(string audioName)
    {
        if (audioTables.ContainsKey(audioName))
        {
            AudioSourceBuffer audioSourceBuffer = audioTables[audioName];
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Pause();
            }
        }
    }
    /// <summary>
    /// 继续播放声音
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void Resume(string audioName)
    {
        if (audioTables.ContainsKey(audioName))
        {
            AudioSourceBuffer audioSourceBuffer = audioTables[audioName];
            if (audioSourceBuffer != null)
            {
                audioSourceBuffer.Resume();
            }
        }
    }

    /// <summary>
    /// 设置音量
    /// </summary>
    /// <param name="audioType">音效类型</param>
    /// <param name="audioVolume">都需要设置的音量</param>
    public void SetVolume(string audioName, float audioVolume)
    {
        // Changes the level of this one sound only. The manager's per-type field is untouched, so
        // a later SetVolume by type overwrites it.
        if (audioTables.ContainsKey(audioName))
        {
            AudioSourceBuffer audioSource = audioTables[audioName];
            audioSource.SetVolume(audioVolume);
        }
    }
    /// <summary>
    /// 设置音量
    /// </summary>
    /// <param name="audioType">音效类型</param>
    /// <param name="audioVolume">都需要设置的音量</param>
    public void SetVolume(AudioDefine.eAudioType audioType, float audioVolume)
    {
        // Existing buffers of the type change now; the field set below covers sounds loaded later.
        foreach (KeyValuePair<string, AudioSourceBuffer> item in audioTables)
        {
            AudioSourceBuffer audioSourceBuffer = item.Value;
            if (audioSourceBuffer != null && audioSourceBuffer.GetAudioType() == audioType)
            {
                audioSourceBuffer.SetVolume(audioVolume);
            }
        }
        // Any type other than Audio is treated as Music.
        if (audioType == AudioDefine.eAudioType.Audio)
        {
            this.audioVolume = audioVolume;
        }
        else
        {
            this.musicVolume = audioVolume;
        }
    }
    /// <summary>
    /// 获取音量
    /// </summary>
    /// <param name="audioType">音效类型</param>
    public float GetVolume(AudioDefine.eAudioType audioType)
    {
        if (audioType == AudioDefine.eAudioType.Audio)
        {
            return this.audioVolume;
        }
        else
        {
            return musicVolume;
        }
    }

    /// <summary>
    /// 获取当前音效持续时间
    /// </summary>
    public float GetAudioTime(string audioName)
    {
        // Returns 0 for a name that has not been loaded.
        if (audioTables.ContainsKey(audioName))
        {
            AudioSourceBuffer audioSourceBuffer = audioTables[audioName];
            return audioSourceBuffer.GetAudioTime();
        }
        return 0f;
    }

    /// <summary>
    /// 清除源
    /// </summary>
    private void ClearAudioSourceBuffer(Dictionary<string, AudioSourceBuffer> audioTables)
    {
        foreach (KeyValuePair<string, AudioSourceBuffer> item in audioTables)
        {
            AudioSourceBuffer audioSourceBuffer = item.Value;
            audioSourceBuffer.Clear();
        }
        audioTables.Clear();
    }
    /// <summary>
    /// 清除音效
    /// </summary>
    private void ClearAudioClip(ArrayList audioClips)
    {
        foreach (UnityEngine.Object item in audioClips)
        {
            // Each clip loaded by AudioLoad is unloaded from memory.
            Resources.UnloadAsset(item);
        }
        audioClips.Clear();
    }

    /// <summary>
    /// 清除音效属性
    /// </summary>
    private void ClearAudioProperty(Dictionary<string, AudioProperty> audioPropertys)
    {
        audioPropertys.Clear();
    }

    protected override void OnDestroy()
    {
        // Release runs before the base class's OnDestroy.
        Release();
        base.OnDestroy();
    }

    /// <summary>
    /// 清理缓存
    /// </summary>
    private void Release()
    {
        ClearAudioProperty(audioPropertys);
        ClearAudioSourceBuffer(audioTables);
        ClearAudioClip(audioClips);
    }
}
