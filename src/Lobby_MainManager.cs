using UnityEngine; 
 
/// <summary> 
/// 主界面管理器 
/// </summary> 
public class Lobby_MainManager : MonoBehaviour 
{ 
} 
