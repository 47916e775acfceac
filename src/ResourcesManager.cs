/*
 * Loads prefabs, tk2d UI layouts and textures from Unity's Resources folders by path. When nothing
 * of the requested type is found, it logs an error and returns null. It also destroys textures or
 * sprite collection objects on request. A lazily created plain singleton keeps the last loaded
 * result of each kind in fields that every call overwrites, so those fields only serve as scratch
 * space between the load and the null check.
 */
using UnityEngine;

public class ResourcesManager
{
    private static ResourcesManager _instance = null;
    public static ResourcesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourcesManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 加载对象
    /// </summary>
    private GameObject loadObject;

    /// <summary>
    /// 加载UI布局对象
    /// </summary>
    private tk2dUILayout loadLayout;

    /// <summary>
    /// 加载纹理对象
    /// </summary>
    private Texture loadTexture;

    /// <summary>
    /// 从Resources中获取对象
    /// </summary>
    public GameObject GetObject(string objectPath)
    {
        // GetObject returns a new instance at the world origin with no rotation. LoadObject below
        // returns the loaded prefab asset itself, which is not placed in the scene.
        loadObject = Resources.Load(objectPath, typeof(GameObject)) as GameObject;
        if (loadObject == null)
        {
            Debug.LogError("找不到预制体：" + objectPath);
            return null;
        }
        return GameObject.Instantiate(loadObject, Vector3.zero, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// 从Resources中加载对象
    /// </summary>
    public GameObject LoadObject(string objectPath)
    {
        loadObject = Resources.Load(objectPath, typeof(GameObject)) as GameObject;
        if (loadObject == null)
        {
            Debug.LogError("找不到预制体：" + objectPath);
            return null;
        }
        return loadObject;
    }

    /// <summary>
    /// 从Resources中加载UI布局对象
    /// </summary>
    public tk2dUILayout LoadUILayout(string uiLayoutPath)
    {
        loadLayout = Resources.Load(uiLayoutPath, typeof(tk2dUILayout)) as tk2dUILayout;
        if (loadLayout == null)
        {
            Debug.LogError("找不到预制体：" + uiLayoutPath);
            return null;
        }
        return loadLayout;
    }

    /// <summary>
    /// 从Resources中获取图标纹理
    /// </summary>
    public Texture GetIcon(string iconName)
    {
        // The name is appended to the fixed folder "Image/Icon/", so "coin" loads
        // "Image/Icon/coin". GetTexture below takes the full path instead.
        loadTexture = Resources.Load("Image/Icon/" + iconName, typeof(Texture)) as Texture;
        if (loadTexture == null)
        {
            Debug.LogError("找不到预制体：" + "Image/Icon/" + iconName);
            return null;
        }
        return loadTexture;
    }

    /// <summary>
    /// 从Resources中获取本地纹理
    /// </summary>
    public Texture GetTexture(string iconName)
    {
        loadTexture = Resources.Load(iconName, typeof(Texture)) as Texture;
        if (loadTexture == null)
        {
            Debug.LogError("找不到预制体：" + iconName);
            return null;
        }
        return loadTexture;
    }

    /// <summary>
    /// 释放纹理
    /// </summary>
    /// <param name="iconTexture"></param>
    public void RemoveTexture(Texture iconTexture)
    {
        if (iconTexture != null)
        {
            GameObject.Destroy(iconTexture);
        }
    }

    public void RemoveSpriteCollectionData(tk2dSpriteCollectionData spriteCollectionData)
    {
        if (spriteCollectionData != null)
        {
            // Destroys the whole GameObject that carries the collection, together with any other
            // components on it.
            GameObject.Destroy(spriteCollectionData.gameObject);
        }
    }

}
