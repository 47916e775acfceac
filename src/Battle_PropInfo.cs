using UnityEngine;

/// <summary> 
/// 对战道具信息脚本
/// </summary>
public class Battle_PropInfo : MonoBehaviour
{
	/// <summary>
	/// 道具图标
	/// </summary>
	[SerializeField]
	private tk2dBaseSprite propIcon;

	/// <summary>
	/// 数量根节点
	/// </summary>
	[SerializeField]
	private GameObject countParent;

	/// <summary>
	/// 道具数量
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textCount;

	/// <summary>
	/// 道具使用表现
	/// </summary>
	[SerializeField]
	private Battle_PropUseProperty useProperty;

	/// <summary>
	/// 道具索引
	/// </summary>
	private int propIndex;

	/// <summary>
	/// 道具数据源
	/// </summary>
	private LocalData_PropBean propBean;

	/// <summary>
	/// 道具使用冷却时间
	/// </summary>
	private float countdownTime = 3f;

	/// <summary>
	/// 道具使用冷却剩余时间
	/// </summary>
	private float surplusTime;

	/// <summary>
	/// 是否显示道具数量
	/// </summary>
	private bool desplayCountSwitch;

	/// <summary>
	/// 道具初始化
	/// </summary>
	/// <param name="propIndex">道具索引</param>
	/// <param name="propBean">道具数据</param>
	/// <param name="desplayCountSwitch">是否显示道具数量</param>
	public void Initial( int propIndex , LocalData_PropBean propBean , bool desplayCountSwitch )
	{
		// Initial sets the sprite from the article table by prop id, so propBean must not be null.
		this.propIndex = propIndex;
		this.propBean = propBean;
		propIcon.SetSprite( LocalData_ArticleManager.GetArticle ( propBean.propId ).articleImage );
		this.desplayCountSwitch = desplayCountSwitch;
		UpdateCountDesplay();
	}

	/// <summary>
	/// 设置道具数量
	/// </summary>
	/// <param name="propCount">道具数量</param>
	public void SetCount( int propCount )
	{
		// Writes into the shared bean, so whoever holds the same bean sees the new count.
		propBean.propCount = propCount;
		UpdateCountDesplay();
	}

	/// <summary>
	/// 更新道具数量显示
	/// </summary>
	private void UpdateCountDesplay() 
	{
		if( desplayCountSwitch ) 
		{
			countParent.SetActive( true );
			textCount.SetText( propBean.propCount.ToString () );
		}
		else 
		{
			countParent.SetActive( false );
		}
	}

	/// <summary>
	/// 使用道具
	/// </summary>
	private void UseProp() 
	{
		//判断道具数量与剩余冷却时间
		if( propBean.propCount > 0 && surplusTime <= 0f ) 
		{
			//使用道具
			BattleManager.Instance.UseProp( propBean.propId );
			useProperty.gameObject.SetActive( true );

			//播放使用道具表现
			useProperty.Play( eRoleCamp.Our );

			//扣除使用数量
			propBean.propCount -= 1;

			//更新道具数量
			UpdateCountDesplay();

			//初始化剩余冷却时间
			surplusTime = countdownTime;
		}
	}

	/// <summary>
	/// 通过Desplay使用道具
	/// </summary>
	public void UsePropByDesplay( eRoleCamp roleCamp )
	{
		// Plays only the effect for the given camp; it changes neither count nor cooldown.
		useProperty.gameObject.SetActive( true );
		
		//播放使用道具表现
		useProperty.Play( roleCamp );
	}

	private void Update()
	{
		// Counts down once per frame; the value may go slightly below zero, and UseProp treats
		// anything at or below zero as ready.
		if( surplusTime > 0f ) 
		{
			surplusTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// 获取道具Id
	/// </summary>
	/// <returns>道具Id</returns>
	public string GetPropId() 
	{
		return propBean.propId;
	}
}
