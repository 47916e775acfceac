/*
 * Builds a display record for an item id from a fixed table of names and icon sprite names,
 * returning a new LocalData_ArticleBean on each call. The count is always 0; only the id, name and
 * image vary.
 */
using UnityEngine;

/// <summary>
/// 本地数据物品实体类
/// </summary>
public class LocalData_ArticleBean
{
    /// <summary>
    /// 物品Id
    /// </summary>
    public string articleId;
    /// <summary>
    /// 物品名称
    /// </summary>
    public string articleName;
    /// <summary>
    /// 物品图像
    /// </summary>
    public string articleImage;
    /// <summary>
    /// 物品数量
    /// </summary>
    public int articleCount;
}

/// <summary>
/// 本地数据物品管理器
/// </summary>
public class LocalData_ArticleManager
{
    /// <summary>
    /// 获取物品实体
    /// </summary>
    /// <param name="articleId">物品Id</param>
    /// <returns>物品实体</returns>
    public static LocalData_ArticleBean GetArticle(string articleId)
    {
        // A fresh bean per call, so a caller can change it without affecting other callers.
        LocalData_ArticleBean articleBean = new LocalData_ArticleBean();
        articleBean.articleId = articleId;
        articleBean.articleCount = 0;
        // Each id matches only in its exact capitalized or all-lowercase form, so "COIN" falls
        // through to the default; articleId must not be null, because Equals is called on it.
        if (articleId.Equals("Coin")|| articleId.Equals("coin"))
        {
            articleBean.articleName = "金币";
            articleBean.articleImage = "Icon_Coin";
            return articleBean;
        }
        if (articleId.Equals("Diamond") || articleId.Equals("diamond"))
        {
            articleBean.articleName = "钻石";
            articleBean.articleImage = "Icon_Diamond";
            return articleBean;
        }
        if (articleId.Equals("Physical") || articleId.Equals("physical"))
        {
            articleBean.articleName = "体力";
            articleBean.articleImage = "Icon_Physical";
            return articleBean;
        }
        if (articleId.Equals("Tomato") || articleId.Equals("tomato"))
        {
            articleBean.articleName = "番茄";
            articleBean.articleImage = "Icon_Prop_Tomato";
            return articleBean;
        }
        if (articleId.Equals("Mirror") || articleId.Equals("mirror"))
        {
            articleBean.articleName = "镜子";
            articleBean.articleImage = "Icon_Prop_Mirror";
            return articleBean;
        }
        if (articleId.Equals("Sandglass") || articleId.Equals("sandglass"))
        {
            articleBean.articleName = "沙漏";
            articleBean.articleImage = "Icon_Prop_Sandglass";
            return articleBean;
        }
        else 
        {
            // Any unmatched id, including an empty one, gets the "暂无" name and the Icon_Default
            // image rather than null.
            articleBean.articleName = "暂无";
            articleBean.articleImage = "Icon_Default";
            return articleBean;
        }        
    }
}
