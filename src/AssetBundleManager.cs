/*
 * Builds a catalogue of asset bundles from a JSON manifest, then loads each bundle's main asset in
 * turn and keeps it for lookup by name. LoadAssetBundles picks the manifest: a copy saved by an
 * earlier update, else the one in Resources. It then downloads the remote manifest named by its
 * UpdateAddress, and CheckUpdate keeps the remote list when the two Version strings differ.
 * CheckAssetBundle and the LoadAssetBundleByAsync coroutine call each other and advance the shared
 * checkIndex one bundle at a time, using a copy saved under persistentDataPath before fetching.
 * Past the last entry, loadedSwitch becomes true and a changed manifest is stored for the next
 * run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;
using Object = UnityEngine.Object;

/// <summary>
/// One bundle entry built from a manifest row. The public fields describe it; the loaded object,
/// update flag and state are runtime values filled in by the manager.
/// </summary>
[Serializable]
public class AssetBundleProperty
{
    /// <summary>
    /// The manager sets Loading when an entry's download starts and Loaded only after a successful
    /// download.
    /// </summary>
    public enum eAssetState
    {
        NoLoaded,
        Loading,
        Loaded,
    };

    public string assetName; //资源名称
    public string assetVersion; //资源版本
    /// <summary>
    /// Holds a jar:file URL made from GetBasePath plus the manifest value when the manifest came
    /// from Resources, or the manifest value unchanged when it came from a saved update.
    /// </summary>
    public string basePath; //本地地址
    public string downloadPath; //网络地址

    private Object assetObject; //资源对象
    /// <summary>
    /// True when the local and remote manifest versions differ; GetPath then returns downloadPath
    /// instead of basePath.
    /// </summary>
    private bool updateSwitch; //更新开关
    private eAssetState assetState; //资源状态

    public AssetBundleProperty()
    {

    }

    /// <summary>
    /// 设置资源名称
    /// </summary>
    public void SetAssetName(string assetName)
    {
        this.assetName = assetName;
    }
    /// <summary>
    /// 获取资源名称
    /// </summary>
    public string GetAssetName()
    {
        return this.assetName;
    }

    /// <summary>
    /// 设置资源版本
    /// </summary>
    public void SetAssetVersion(string assetVersion)
    {
        this.assetVersion = assetVersion;
    }
    /// <summary>
    /// 获取资源版本
    /// </summary>
    public string GetAssetVersion()
    {
        return this.assetVersion;
    }

    /// <summary>
    /// 设置本地地址
    /// </summary>
    public void SetBasePath(string basePath)
    {
        this.basePath = basePath;
    }
    /// <summary>
    /// 获取本地地址
    /// </summary>
    public string GetBasePath()
    {
        return this.basePath;
    }

    /// <summary>
    /// 设置网络地址
    /// </summary>
    public void SetDownloadPath(string downloadPath)
    {
        this.downloadPath = downloadPath;
    }
    /// <summary>
    /// 获取网络地址
    /// </summary>
    public string GetDownloadPath()
    {
        return this.downloadPath;
    }

    /// <summary>
    /// 设置资源对象
    /// </summary>
    public void SetAssetObject(Object assetObject)
    {
        this.assetObject = assetObject;
    }
    /// <summary>
    /// 获取资源对象
    /// </summary>
    public Object GetAssetObject()
    {
        return this.assetObject;
    }

    /// <summary>
    /// 设置更新开关
    /// </summary>
    public void SetUpdateSwitch(bool updateSwitch)
    {
        this.updateSwitch = updateSwitch;
    }
    /// <summary>
    /// 获取更新开关
    /// </summary>
    public bool GetUpdateSwitch()
    {
        return this.updateSwitch;
    }

    /// <summary>
    /// 设置资源状态
    /// </summary>
    /// <param name="assetState">资源状态</param>
    public void SetAssetState(eAssetState assetState)
    {
        this.assetState = assetState;
    }
    /// <summary>
    /// 获取资源状态
    /// </summary>
    public eAssetState GetAssetState()
    {
        return this.assetState;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initial()
    {
        // Resets only the state; the name, paths and loaded object are kept.
        this.assetState = eAssetState.NoLoaded;
    }

    /// <summary>
    /// 获取路径
    /// </summary>
    public string GetPath()
    {
        // Example: with versions "1" and "2" the flag is true and the bundle is fetched from
        // downloadPath; with equal versions it comes from basePath.
        if (updateSwitch)
            return downloadPath;

        return basePath;
    }
}

/// <summary>
/// 动态资源管理器
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last manager to wake is the one referenced here.
    /// </summary>
    public static AssetBundleManager Instance;              //单例

    public const string baseAssetBundle = "BaseAssetBundles"; //本地资源
    public const string updateAssetBundle = "UpdateAssetBundles"; //更新资源

    /// <summary>
    /// LoadAssetBundles overwrites this with the manifest's UpdateAddress; the constant is only its
    /// starting value.
    /// </summary>
    public string updateAssetBundlesAddress = updateAssetBundle;    //更新资源地址

    /// <summary>
    /// The dictionary gives GetObject lookup by name, and assetBundleNames keeps manifest order so
    /// checkIndex can walk it. Add throws on a repeated assetName.
    /// </summary>
    private Dictionary<string, AssetBundleProperty> assetBundles = new Dictionary<string, AssetBundleProperty>();
    private List<string> assetBundleNames = new List<string>(); //资源名称
    private string filePath; //文件路径
    /// <summary>
    /// Position in assetBundleNames of the next bundle to check. It is reset to 0 in
    /// LoadAssetBundles and advanced once per bundle, whether or not that bundle loads.
    /// </summary>
    private int checkIndex; //资源检索
    private string loadAssetName; //资源名称
    /// <summary>
    /// Progress from 0 to 1 of the bundle currently downloading, not of the whole set; reads from
    /// the cache do not change it.
    /// </summary>
    private float loadAssetProgress; //加载资源进度

    /// <summary>
    /// False from the start of LoadAssetBundles until CheckAssetBundle runs past the last entry.
    /// </summary>
    private bool loadedSwitch; //加载是否完毕

    private JsonObject baseData; //资源数据
    private JsonObject updateData; //更新资源数据
    private string baseVersion;   //基础资源版本
    private string updateVersion; //更新资源版本
    /// <summary>
    /// True when the manifest came from Resources, which makes CheckUpdate prefix each basePath
    /// with GetBasePath.
    /// </summary>
    private bool localAssetSwitch = false;

    /// <summary>
    /// 获取加载资源名称
    /// </summary>
    public string GetLoadAssetName()
    {
        return this.loadAssetName;
    }

    /// <summary>
    /// 获取资源加载进度
    /// </summary>
    public float GetLoadAssetProgress()
    {
        return this.loadAssetProgress;
    }

    /// <summary>
    /// 获取加载开关
    /// </summary>
    public bool GetLoadedSwitch()
    {
        return this.loadedSwitch;
    }

    private void Awake()
    {
        Instance = this;
        // Keeps the loaded bundle objects available across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// 加载资源包
    /// </summary>
    public void LoadAssetBundles()
    {
        loadedSwitch = false;
        localAssetSwitch = true;
        // Clearing both collections and checkIndex lets a second call rebuild the catalogue.
        // Without it, Add in CheckUpdate would throw on names that are already present.
        assetBundles.Clear();
        assetBundleNames.Clear();
        checkIndex = 0;

        // A manifest saved by an earlier run's update takes priority over the one shipped in
        // Resources, and its basePath values are used unchanged.
        if (!string.IsNullOrEmpty(LocalDataManager.GetUpdateAssetBundles()))
        {
            baseData = (JsonObject)JokerJson.DeserializeObject(LocalDataManager.GetUpdateAssetBundles());
            localAssetSwitch = false;
        }
        else
        {
            TextAsset baseAsset = Resources.Load("AssetBundles/" + baseAssetBundle, typeof(TextAsset)) as TextAsset;
            baseData = (JsonObject)JokerJson.DeserializeObject(baseAsset.text);
            localAssetSwitch = true;
        }

        //判断是否需要更新
        this.updateAssetBundlesAddress = (string)baseData["UpdateAddress"];
        // The coroutine is started by its name string, so renaming the method breaks this call
        // without a compile error.
        StartCoroutine("LoadUpdateAssetBundles", updateAssetBundlesAddress);
    }

    //记录最新的资源数据
    private IEnumerator LoadUpdateAssetBundles(string downloadAddress)
    {
        // The remote manifest is itself an asset bundle whose main asset is a JSON TextAsset.
        WWW assetBundle = new WWW(downloadAddress);
        yield return assetBundle;

        Debug.Log("下载最新资源数据：" + downloadAddress);

        // On error updateData keeps its previous value (null on the first call), so CheckUpdate
        // falls back to the local list.
        if (string.IsNullOrEmpty(assetBundle.error))
        {
            TextAsset tFileAsset = (TextAsset)assetBundle.assetBundle.mainAsset;
            updateData = (JsonObject)JokerJson.DeserializeObject(tFileAsset.text);
            // Unload(false) frees the bundle but keeps the TextAsset already read from it.
            assetBundle.assetBundle.Unload(false);
        }
        else
        {
            Debug.LogError("下载最新资源数据失败！");
        }

        // CheckUpdate runs whether or not the download succeeded.
        CheckUpdate();
    }

    //检查资源数据
    private void CheckUpdate()
    {
        baseVersion = (string)baseData["Version"];
        // Defaults to the local version, so a missing remote manifest compares as equal.
        updateVersion = baseVersion;

        if (updateData != null)
        {
            updateVersion = (string)updateData["Version"];
        }

        JsonArray assetArray = null;
        // Versions are only compared for string equality: "1.0" against "1.1" selects the remote
        // list, and so would "1.1" against "1.0".
        if (baseVersion.Equals(updateVersion))
        {
            assetArray = (JsonArray)baseData["assetBundles"];
            Debug.Log("没有新数据，当前版本：" + baseVersion + " 最新版本：" + updateVersion);
        }
        else
        {
            assetArray = (JsonArray)updateData["assetBundles"];
            Debug.Log("有新数据，当前版本：" + baseVersion + " 最新版本：" + updateVersion);
        }
        Debug.Log(assetArray.ToString());

        for (int i = 0; i < assetArray.Count; i++)
        {
            JsonObject jsonObject = (JsonObject)assetArray[i];

            AssetBundleProperty assetBundleProperty = new AssetBundleProperty();
            assetBundleProperty.SetAssetName((string)jsonObject["assetName"]);
            assetBundleProperty.SetAssetVersion((string)jsonObject["assetVersion"]);
            // Example: a Resources manifest row with basePath "a.unity3d" becomes the jar:file URL
            // from GetBasePath followed by "a.unity3d".
            if (localAssetSwitch)
            {
                assetBundleProperty.SetBasePath(GetBasePath() + (string)jsonObject["basePath"]);
            }
            else
            {
                assetBundleProperty.SetBasePath((string)jsonObject["basePath"]);
            }
            assetBundleProperty.SetDownloadPath((string)jsonObject["downloadPath"]);
            // The object and state start empty and are filled as CheckAssetBundle works through
            // the list.
            assetBundleProperty.SetAssetObject(null);
            assetBundleProperty.SetUpdateSwitch((!baseVersion.Equals(updateVersion)));
            assetBundleProperty.SetAssetState(AssetBundleProperty.eAssetState.NoLoaded);
            assetBundles.Add(assetBundleProperty.GetAssetName(), assetBundleProperty);
            assetBundleNames.Add(assetBundleProperty.GetAssetName());
        }

        // Starts the sequential load at checkIndex 0.
        CheckAssetBundle();
    }

    //检查资源包
    private void CheckAssetBundle()
    {
        bool readSwitch = false; //本地读取开关

        // Once checkIndex reaches the count, every entry has been tried.
        if (checkIndex < assetBundles.Count)
        {
            AssetBundleProperty assetBundleProperty = null;
            assetBundles.TryGetValue(assetBundleNames[checkIndex], out assetBundleProperty);

            // Cached bytes come from an earlier SaveAssetBundle, stored under the asset name
            // alone.
            byte[] bytes = ReadAssetBundle(assetBundleProperty.GetAssetName());
            if (bytes != null && bytes.Length > 0)
            {
                Debug.Log("从缓存中读取数据：" + assetBundleProperty.GetAssetName());
                readSwitch = true;

                try
                {
                    // A failed LoadFromMemory is only logged; the entry keeps a null object and
                    // the walk moves on.
                    AssetBundle assetBundle = AssetBundle.LoadFromMemory(bytes);
                    assetBundleProperty.SetAssetObject(assetBundle.mainAsset);
                }
                catch (Exception ex)
                {
                    Debug.Log("从缓存中读取数据出错：" + ex);
                }

                checkIndex++;

                // Recursion handles a run of cached bundles, one stack frame each. readSwitch
                // stops this frame from also starting a download after the recursive call returns.
                CheckAssetBundle();
            }

            if (!readSwitch)
            {
                // The coroutine calls CheckAssetBundle again when it finishes, so only one bundle
                // downloads at a time. checkIndex is advanced here because the coroutine does not
                // touch it.
                StartCoroutine("LoadAssetBundleByAsync", assetBundleProperty);
                checkIndex++;
                Debug.Log("从网络或本地读取数据：" + assetBundleProperty.GetAssetName());
            }
        }
        else
        {
            Debug.Log("资源更新完毕");
            loadedSwitch = true;

            // The saved remote manifest becomes the next run's baseData, so the same update is not
            // treated as new again.
            if (!baseVersion.Equals(updateVersion))
            {
                LocalDataManager.SetUpdateAssetBundles(updateData.ToString());
            }
        }
    }

    //加载资源包
    private IEnumerator LoadAssetBundleByAsync(AssetBundleProperty assetBundleProperty)
    {
        assetBundleProperty.SetAssetState(AssetBundleProperty.eAssetState.Loading);

        // GetPath picks basePath or downloadPath according to the entry's update flag.
        WWW assetBundle = new WWW(assetBundleProperty.GetPath());

        Debug.Log("资源路径：" + assetBundleProperty.GetPath() + " UpdateSwitch：" + assetBundleProperty.GetUpdateSwitch());

        loadAssetName = assetBundleProperty.GetAssetName();
        // Polls once per frame so GetLoadAssetProgress can report this bundle's progress.
        while (!assetBundle.isDone)
        {
            loadAssetProgress = assetBundle.progress;
            yield return null;
        }
        loadAssetProgress = assetBundle.progress;

        // A failed download has no bundle; it is passed over and the next bundle is checked.
        if (string.IsNullOrEmpty(assetBundle.error))
        {
            assetBundleProperty.SetAssetObject(assetBundle.assetBundle.mainAsset);
            assetBundleProperty.SetAssetState(AssetBundleProperty.eAssetState.Loaded);

            // The downloaded bytes are saved so the next run reads this bundle from the cache
            // instead of fetching it.
            SaveAssetBundle(assetBundleProperty.GetAssetName(), assetBundle.bytes);

            // Unload(false) keeps the main asset already stored in the entry.
            assetBundle.assetBundle.Unload(false);
        }

        // Runs after success and after failure alike, so the walk always continues.
        CheckAssetBundle();
    }

    //保存资源包
    private void SaveAssetBundle(string assetName, byte[] bytes)
    {
        try
        {
            // WriteAllBytes replaces any older file of the same name. A failure is only logged,
            // and the bundle stays loaded in memory.
            File.WriteAllBytes(GetDynamicPath(assetName), bytes);
        }
        catch (Exception ex)
        {
            Debug.LogError("保存失败：" + ex);
        }
    }

    //读取资源包
    private byte[] ReadAssetBundle(string assetName)
    {
        string path = GetDynamicPath(assetName);

        byte[] bytes = null;

        try
        {
            // A missing file throws here and is caught below, leaving a null result that
            // CheckAssetBundle treats as not cached.
            FileStream fs = new FileStream(path, FileMode.Open);
            try
            {
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    // The array is sized to the file length; an empty file gives a zero-length
                    // array, which is also treated as not cached.
                    bytes = new byte[fs.Length];
                    fs.Position = 0;
                    fs.Read(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    Debug.Log("读取文件失败：" + ex.ToString());
                }
                br.Close();
            }
            catch (Exception ex)
            {
                Debug.Log("读取文件失败：" + ex.ToString());
            }
            fs.Close();

        }
        catch (Exception ex)
        {
            Debug.Log("读取文件失败：" + ex.ToString());
        }

        return bytes;
    }

    /// <summary>
    /// 获取动态化资源路径
    /// </summary>
    /// <param name="assetName">资源名称</param>
    private string GetDynamicPath(string assetName)
    {
        // Cache files sit directly in persistentDataPath, one per asset name.
        return Path.Combine(Application.persistentDataPath, assetName);
    }

    /// <summary>
    /// 获取本地暂存路径
    /// </summary>
    private string GetBasePath()
    {
        // Builds a jar:file URL into the assets folder inside the package at Application.dataPath,
        // and also stores it in filePath.
        filePath = "jar:file://" + Application.dataPath + "!/assets/";
        return filePath;
    }

    /// <summary>
    /// 获取资源对象
    /// </summary>
    public Object GetObject(string name)
    {
        // Returns null both for an unknown name and for an entry whose bundle has not loaded or
        // failed; GetLoadedSwitch tells when loading has finished.
        AssetBundleProperty assetBundleProperty = null;
        assetBundles.TryGetValue(name, out assetBundleProperty);

        if (assetBundleProperty != null)
        {
            return assetBundleProperty.GetAssetObject();
        }

        return null;
    }
}
