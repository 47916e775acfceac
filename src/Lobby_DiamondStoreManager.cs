/*
 * Fills a fixed set of store slots from a list of offers, one per slot in order, and hides slots
 * without data. CloseEvent hands closing to LobbyManager, and the static Instance is cleared when
 * the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大厅-钻石商店管理类
/// </summary>
public class Lobby_DiamondStoreManager : MonoBehaviour 
{
    /// <summary>
    /// 实例化
    /// </summary>
    public static Lobby_DiamondStoreManager Instance;

    /// <summary>
    /// 商品
    /// </summary>
    [SerializeField]
    private Lobby_DiamondStoreItem[] diamondStoreItems;

    #region Public

	/// <summary>
    /// 开启
    /// </summary>
	public void Open(List<NetworkData_StoreItemBean> diamondStoreItemDatas)
	{
        for (int i = 0; i < diamondStoreItems.Length; i++)
        {
            // Slot i is shown only when the list has an entry i; e.g. 3 offers with 5 slots show
            // slots 0 to 2, and offers beyond the slot count are not displayed.
            if (diamondStoreItemDatas.Count > 0 && diamondStoreItemDatas.Count > i)
            {
                diamondStoreItems[i].gameObject.SetActive(true);
                diamondStoreItems[i].Initial(diamondStoreItemDatas[i]);
            }
            else
            {
                diamondStoreItems[i].gameObject.SetActive(false); 
            }
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// 关闭事件
    /// </summary>
    private void CloseEvent()
    {
        LobbyManager.Instance.CloseDiamondStore();
    }

    #endregion

    #region Release

    //释放
    public void Release()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }

    //销毁
    void OnDestroy()
    {
        Release();
    }

    #endregion
}
