/*
 * Runs the registration form. Start fetches a province, city, region and company tree from the
 * server and flattens it into four lists; each entry keeps its parent's id, and all ids come from
 * one shared counter. Each of the three select buttons toggles RegisterItemManager for one level.
 * Select stores the picked id and clears the levels below it, so a region needs a city and a
 * company needs a region. LateUpdate checks the nickname and phone text and counts down the resend
 * timer every frame. RegisterEvent checks every field, then sends the create request and turns the
 * returned status code into a prompt.
 */
using UnityEngine;
using System;
using Joker.Network;
using Joker.JokerJson;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class RegisterManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it stays null until this object's first frame.
	/// RegisterItem.SelectEvent goes through it.
	/// </summary>
	public static RegisterManager Instance;

	[SerializeField]
	private RegisterItemManager registerItemManager;

	/// <summary>
	/// One counter shared by all four lists. Every Add method increases it, so ids never repeat
	/// across provinces, cities, regions and companies. For example, one province with one city
	/// holding one region with two companies gets ids 0, 1, 2, 3 and 4.
	/// </summary>
	private int incrementIndex = 0;
	public List<ProvinceBean> provinceBeans = new List<ProvinceBean>();
	public List<CityBean> cityBeans = new List<CityBean>();
	public List<RegionBean> regionBeans = new List<RegionBean>();
	public List<CompanyBean> companyBeans = new List<CompanyBean>();

	[SerializeField]
	private tk2dDynamicText textCity;
	[SerializeField]
	private tk2dDynamicText textRegion;
	[SerializeField]
	private tk2dDynamicText textCompany;

	[SerializeField]
	private tk2dUIDynamicTextInput textNickname;
	[SerializeField]
	private tk2dDynamicText textNicknamePrompt;
	[SerializeField]
	private GameObject iconNickname;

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
	/// The chosen ids; an empty value means nothing is picked yet. provinceId is set while the
	/// server data is parsed, not by a button.
	/// </summary>
	public string provinceId;
	public string cityId;
	public string regionId;
	public string companyId;
	/// <summary>
	/// Resend cooldown in seconds. currentVerificationCodeTime counts it down and hides the send
	/// button while it is above 0.
	/// </summary>
	private int verificationCodeTime = 60;
	private float currentVerificationCodeTime = 0f;

	public eSelectType selectType;
	/// <summary>
	/// Open flags for each list, so a second press on the same button closes that list.
	/// </summary>
	private bool selectCitySwitch = false;
	private bool selectRegionSwitch = false;
	private bool selectCompanySwitch = false;

	public enum eSelectType
	{
		Province,
		City,
		Region,
		Company
	}

	public int GetIncrementIndex()
	{
		return incrementIndex;
	}

	private void Start()
	{
		Instance = this;
		InitialDatas ();

		textCity.SetText ("请选择");
		textRegion.SetText ("请选择");
		textCompany.SetText ("请选择");
	}

	/// <summary>
	/// The first press sets the type, shows the list and places it at a fixed local position. A
	/// second press closes it. The flags for the other two lists are left as they are.
	/// </summary>
	private void SelectCityEvent()
	{
		if (!selectCitySwitch) {
			selectType = eSelectType.City;
			selectCitySwitch = true;
			registerItemManager.gameObject.SetActive (selectCitySwitch);
			registerItemManager.Initial (selectType);
			registerItemManager.transform.localPosition = new Vector2 (-556, 126);
		} else {
			selectCitySwitch = false;
			registerItemManager.Close ();
			registerItemManager.gameObject.SetActive (selectCitySwitch);
		}
	}

	/// <summary>
	/// Opens only once a city is picked; otherwise a prompt is shown.
	/// </summary>
	private void SelectRegionEvent()
	{
		if (!string.IsNullOrEmpty (cityId)) {
			if (!selectRegionSwitch) {
				selectType = eSelectType.Region;
				selectRegionSwitch = true;
				registerItemManager.gameObject.SetActive (selectRegionSwitch);
				registerItemManager.Initial (selectType);
				registerItemManager.transform.localPosition = new Vector2 (-184, 126);
			} else {
				selectRegionSwitch = false;
				registerItemManager.Close ();
				registerItemManager.gameObject.SetActive (selectRegionSwitch);
			}
		} else {
			DebugManager.LogError ("请先选择城市！");
			SingletonManager<PromptBoxManager>.Instance.Open (PromptIdManager.PleaseSelectCity);
		}
	}

	private void SelectCompanyEvent()
	{
		if (!string.IsNullOrEmpty (regionId)) {
			if (!selectCompanySwitch) {
				selectType = eSelectType.Company;
				selectCompanySwitch = true;
				registerItemManager.gameObject.SetActive (selectCompanySwitch);
				registerItemManager.Initial (selectType);
				registerItemManager.transform.localPosition = new Vector2 (189, 126);
			} else {
				selectCompanySwitch = false;
				registerItemManager.Close ();
				registerItemManager.gameObject.SetActive (selectCompanySwitch);
			}
		} else {
			DebugManager.LogError ("请先选择地区！");
			SingletonManager<PromptBoxManager>.Instance.Open (PromptIdManager.PleaseSelectRegion);
		}
	}

	/// <summary>
	/// Looks up the name by id; an id that matches nothing falls back to the first company.
	/// </summary>
	public void SelectCompany(string selectId)
	{
		Select (selectId, GetCompany(selectId).name);
	}

	/// <summary>
	/// selectType, the list opened last, decides which level this choice fills. Every list flag is
	/// cleared and the list is closed first. Choosing a city clears region and company, and
	/// choosing a region clears company, so a later RegisterEvent reports the missing level.
	/// </summary>
	public void Select(string selectId, string selectName)
	{
		selectCitySwitch = false;
		selectRegionSwitch = false;
		selectCompanySwitch = false;
		registerItemManager.Close ();
		registerItemManager.gameObject.SetActive (selectCompanySwitch);

		switch (selectType) {
		case eSelectType.City:
			cityId = selectId;
			textCity.SetText (selectName);
			regionId = string.Empty;
			companyId = string.Empty;
			textRegion.SetText ("请选择");
			textCompany.SetText ("请选择");
			break;
		case eSelectType.Region:
			regionId = selectId;
			textRegion.SetText (selectName);
			companyId = string.Empty;
			textCompany.SetText ("请选择");
			break;
		case eSelectType.Company:
			companyId = selectId;
			textCompany.SetText (selectName);
			break;
		}
	}

	/// <summary>
	/// Clears the flags only; hiding the list is left to the caller, as
	/// RegisterItemManager.CloseSelect does.
	/// </summary>
	public void CloseSelect()
	{
		selectCitySwitch = false;
		selectRegionSwitch = false;
		selectCompanySwitch = false;
	}

	/// <summary>
	/// Expects info to be an object of provinces, each an object of cities, each an object of
	/// regions, each an array of company name strings; the casts fail if the shape differs. Each
	/// entry takes the counter value at the moment it is created and records its parent's id.
	/// provinceId is overwritten for each province and ends on the last one listed.
	/// </summary>
	private void InitialDatas()
	{
		JokerNetwork.Send ("connector.entryHandler.getRegisterInfo", new JsonObject (), (jsonObject) => 
			{
				if(JokerNetwork.CheckDataLegitimacy(jsonObject))
				{
					DebugManager.LogError(jsonObject.ToString());
					var data = (JsonObject)jsonObject["info"];
					foreach(var province in data.Keys)
					{
						provinceId = incrementIndex.ToString();
						var parseProvinceBean = AddProvince(incrementIndex.ToString(), province);
						var cityData = (JsonObject)data[province];
						foreach(var city in cityData.Keys)
						{
							var parseCityBean = AddCity(incrementIndex.ToString(), city, parseProvinceBean.id);
							var regionData = (JsonObject)cityData[city];
							foreach(var region in regionData.Keys)
							{
								var parseRegionBean = AddRegion(incrementIndex.ToString(), region, parseCityBean.id);
								var companyData = (JsonArray)regionData[region];
								foreach(string companyName in companyData)
								{
									AddCompany(incrementIndex.ToString(), companyName, parseRegionBean.id);
								}
							}
						}
					}
				}
				return;
			});
	}

	private ProvinceBean AddProvince(string id, string provinceName)
	{
		var newProvince = new ProvinceBean (id.ToString (), provinceName);
		provinceBeans.Add (newProvince);
		incrementIndex++;
		return newProvince;
	}

	/// <summary>
	/// InitialDatas passes the province id as the third argument.
	/// </summary>
	private CityBean AddCity(string id, string companyName, string regionId)
	{
		var newCity = new CityBean (id.ToString (), companyName, regionId);
		cityBeans.Add (newCity);
		incrementIndex++;
		return newCity;
	}

	private RegionBean AddRegion(string id, string regionName, string cityId)
	{
		var newRegion = new RegionBean (id.ToString(), regionName, cityId);
		regionBeans.Add (newRegion);
		incrementIndex++;
		return newRegion;
	}

	/// <summary>
	/// The stored id is the counter value at call time, not the id argument. This method is public
	/// so RegisterItemManager can add a typed company under the current region.
	/// </summary>
	public CompanyBean AddCompany(string id, string companyName, string regionId)
	{
		var newCompany = new CompanyBean (incrementIndex.ToString(), companyName, regionId);
		companyBeans.Add (newCompany);
		incrementIndex++;
		return newCompany;
	}

	public List<ProvinceBean> GetProvinces()
	{
		return provinceBeans;
	}

	/// <summary>
	/// Linear search by id. When nothing matches it falls back to the first province, and an empty
	/// list throws when indexed. GetCity, GetRegion and GetCompany work the same way.
	/// </summary>
	private ProvinceBean GetProvince(string provinceId)
	{
		foreach(var item in provinceBeans)
		{
			if(item.id.Equals(provinceId))
			{
				return item;
			}
		}
		return provinceBeans[0];
	}

	/// <summary>
	/// Builds a new list on each call, in parsing order, which is the order the picker shows.
	/// GetRegions and GetCompanys filter the same way by their parent id.
	/// </summary>
	public List<CityBean> GetCitys(string provinceId)
	{
		List<CityBean> cities = new List<CityBean> ();
		foreach(var item in cityBeans)
		{
			if(item.provinceId.Equals(provinceId))
			{
				cities.Add (item);
			}
		}
		return cities;
	}

	private CityBean GetCity(string cityId)
	{
		foreach(var item in cityBeans)
		{
			if(item.id.Equals(cityId))
			{
				return item;
			}
		}
		return cityBeans[0];
	}

	public List<RegionBean> GetRegions(string cityId)
	{
		List<RegionBean> regions = new List<RegionBean> ();
		foreach(var item in regionBeans)
		{
			if(item.cityId.Equals(cityId))
			{
				regions.Add (item);
			}
		}
		return regions;
	}

	private RegionBean GetRegion(string regionId)
	{
		foreach(var item in regionBeans)
		{
			if(item.id.Equals(regionId))
			{
				return item;
			}
		}
		return regionBeans[0];
	}

	public List<CompanyBean> GetCompanys(string regionId)
	{
		List<CompanyBean> companys = new List<CompanyBean> ();
		foreach(var item in companyBeans)
		{
			if(item.regionId.Equals(regionId))
			{
				companys.Add (item);
			}
		}
		return companys;
	}

	private CompanyBean GetCompany(string companyBeanId)
	{
		foreach(var item in companyBeans)
		{
			if(item.id.Equals(companyBeanId))
			{
				return item;
			}
		}
		return companyBeans[0];
	}

	/// <summary>
	/// Checks run in form order and stop at the first missing field, each with its own prompt. The
	/// request sends the names of the four levels, not their ids, looked up through the fallback
	/// getters above.
	/// </summary>
	private void RegisterEvent()
	{
		if (string.IsNullOrEmpty(cityId)) {
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PleaseSelectCity);
			return;
		}
		if (string.IsNullOrEmpty (regionId)) {
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PleaseSelectRegion);
			return;
		}
		if (string.IsNullOrEmpty (companyId)) {
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PleaseSelectCompany);
			return;
		}
		if(string.IsNullOrEmpty(textNickname.GetInputText()))
		{
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NicknameError);
			return;
		}
		if(string.IsNullOrEmpty(textPhoneNumber.GetInputText()))
		{
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhoneNumberError);
			return;
		}
		if(string.IsNullOrEmpty(textVerificationCode.GetInputText()))
		{
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
			return;
		}
		LoadingManager.Instance.Open();
		var jsonObject = new JsonObject ();
		jsonObject.Add ("province", GetProvince(provinceId).name);
		jsonObject.Add ("city", GetCity(cityId).name);
		jsonObject.Add ("district", GetRegion(regionId).name);
		jsonObject.Add ("institution", GetCompany(companyId).name);
		jsonObject.Add ("nickName", textNickname.GetInputText());
		jsonObject.Add ("phoneNumber", textPhoneNumber.GetInputText());
		jsonObject.Add ("verifyCode", textVerificationCode.GetInputText());
		//创建账号
		JokerNetwork.Send("logic.playerHandler.createPlayer", jsonObject, (data)=>{
			DebugManager.LogError(data.ToString());
			LoadingManager.Instance.Close();
			// Any code not listed below shows the same prompt as a failed code send.
			int statusCode = Convert.ToInt32(data["code"]);
			switch(statusCode)
			{
			// On success the phone number and code are stored locally and player info is requested
			// before the form closes.
			case LoginCode.Success:
				LocalDataManager.Initial();
				LocalDataManager.SetPhoneNumber(textPhoneNumber.GetInputText());
				LocalDataManager.SetVerificationCode(textVerificationCode.GetInputText());
				var playerId = Convert.ToString(data["playerId"]);
				LoginManager.Instance.GetPlayerInfo(playerId);
				//注册成功 关闭注册界面
				CloseEvent();
				break;
			case 1006:
				SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.AccountAlreadyExist);
				break;
			case 1007:
				SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NicknameAlreadyExist);
				break;
			case LoginCode.OperationFrequencyTooFast:
				SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OperationFrequencyTooFast);
				break;
			case LoginCode.VerificationCodeError:
				SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
				break;
			case LoginCode.VerificationCodeNotExist:
				SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
				break;	
			default:
				SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeSendFailure);
				break;	
			}
			LoadingManager.Instance.Close();
			});
	}

	private void LateUpdate()
	{
		CheckNickname ();
		CheckPhoneNumber ();
		CheckVerificationCode ();
		UpdateVerificationCodeTime ();
	}

	/// <summary>
	/// Empty text hides both the prompt and the icon. More than 14 characters shows the prompt; 1
	/// to 14 characters shows the icon.
	/// </summary>
	private void CheckNickname()
	{
		if (string.IsNullOrEmpty (textNickname.GetInputText ()) || textNickname.GetInputText().Length == 0) {
			textNicknamePrompt.transform.parent.gameObject.SetActive (false);
			iconNickname.SetActive (false);
		} else if (textNickname.GetInputText ().Length > 14) {
			textNicknamePrompt.transform.parent.gameObject.SetActive (true);
			textNicknamePrompt.SetText ("昵称不符合规范！");
			iconNickname.SetActive (false);
		} else {
			textNicknamePrompt.transform.parent.gameObject.SetActive (false);
			iconNickname.SetActive (true);
		}
	}

	/// <summary>
	/// The send button shows only for exactly 11 ASCII digits when no cooldown is running, so 10
	/// digits or a letter hides it. During the cooldown the prompt stays visible to carry the
	/// countdown text.
	/// </summary>
	private void CheckPhoneNumber()
	{
		if (string.IsNullOrEmpty (textPhoneNumber.GetInputText ()) || textPhoneNumber.GetInputText().Length == 0) {
			textPhoneNumberPrompt.transform.parent.gameObject.SetActive (false);
			buttonSendVerificationCode.SetActive (false);
			return;
		}
		if (textPhoneNumber.GetInputText ().Length != 11 || !Regex.IsMatch (textPhoneNumber.GetInputText (), @"^[0-9]*$")) {
			textPhoneNumberPrompt.transform.parent.gameObject.SetActive (true);
			textPhoneNumberPrompt.SetText ("手机号码不符合规范！");
			buttonSendVerificationCode.SetActive (false);
			return;
		}
		if (currentVerificationCodeTime <= 0f) {
			textPhoneNumberPrompt.transform.parent.gameObject.SetActive (false);
			buttonSendVerificationCode.SetActive (true);
		}else{
			textPhoneNumberPrompt.transform.parent.gameObject.SetActive (true);
			buttonSendVerificationCode.SetActive (false);
		}
	}

	private void CheckVerificationCode()
	{
	}

	/// <summary>
	/// The cast truncates, so 59.7 seconds left shows 59. The text is set even while the prompt is
	/// hidden.
	/// </summary>
	private void UpdateVerificationCodeTime()
	{
		if (currentVerificationCodeTime > 0f) {
			currentVerificationCodeTime -= Time.deltaTime;
			textPhoneNumberPrompt.SetText (((int)currentVerificationCodeTime).ToString () + "秒后可以重新发送");
		}
	}

	/// <summary>
	/// Only a success reply starts the cooldown, which hides the send button until it runs out.
	/// Every reply path ends by closing the loading overlay.
	/// </summary>
	private void SendVerificationCode()
	{
		if(!string.IsNullOrEmpty(textPhoneNumber.GetInputText()))
		{
			LoadingManager.Instance.Open();
			JokerNetwork.RemoveSendCallback("logic.playerHandler.GetVerifyCode");
			var jsonObject = new JsonObject ();
			jsonObject.Add("phoneNumber", textPhoneNumber.GetInputText());
			JokerNetwork.Send("logic.playerHandler.GetVerifyCode", jsonObject, (data) =>
				{
					if(JokerNetwork.CheckDataLegitimacy(data))
					{
						int statusCode = Convert.ToInt32(data["code"]);
						switch(statusCode)
						{
						case LoginCode.Success:
							currentVerificationCodeTime = verificationCodeTime;
							SingletonManager<PromptBoxManager>.Instance.Open (PromptIdManager.VerificationCodeSendSuccess);
							break;
						case 1006:
							SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.AccountAlreadyExist);
							break;
						case LoginCode.OperationFrequencyTooFast:
							SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OperationFrequencyTooFast);
							break;
						case LoginCode.VerificationCodeError:
							SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
							break;
						case LoginCode.VerificationCodeNotExist:
							SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeError);
							break;	
						default:
							SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeSendFailure);
							break;	
						}
					}else
					{
						SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.VerificationCodeSendFailure);
					}
					LoadingManager.Instance.Close ();
				});
		}else{
			//请输入手机号码
			SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhoneNumberError);
		}
	}

	/// <summary>
	/// Registration ends by asking LoginManager to close this form.
	/// </summary>
	private void CloseEvent()
	{
		LoginManager.Instance.CloseRegister ();
	}
}
