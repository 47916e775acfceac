/*
 * Loads the audio table from a Resources text asset into a static list on first use and hands that
 * list to callers. GetAudios calls Read, which parses a JSON array into LocalData_AudioBean
 * entries. Later calls reuse the cached list while it holds any entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

public class LocalData_AudioManager
{
	private static List<LocalData_AudioBean> audioList;
	
    private static void Read()
    {
        // Because of the count check, a parse that yields no entries leaves the list empty, so the
        // next call loads and parses the file again.
        if (null == audioList || audioList.Count == 0)
        {
            TextAsset ta = (TextAsset)Resources.Load("File/Audio");

            if (null == audioList)
            {
                audioList = new List<LocalData_AudioBean>();
            }

            JsonArray array = (JsonArray)JokerJson.DeserializeObject(ta.text);

            for (int i = 0; i < array.Count; i++)
            {
                JsonObject jsonObj = (JsonObject)array[i];
                LocalData_AudioBean audio = new LocalData_AudioBean();

                audio.audioId = System.Convert.ToInt32(jsonObj["audioId"]);
                audio.audioName = (string)jsonObj["audioName"];
                // Music is the fallback type; only the exact string "Audio" selects the Audio
                // type. Each flag below is true only for the exact, case-sensitive string "True".
                audio.audioType = AudioDefine.eAudioType.Music;

                if (((string)jsonObj["audioType"]).Equals("Audio"))
                {
                    audio.audioType = AudioDefine.eAudioType.Audio;
                }

                audio.isUseLoad = ((string)jsonObj["isUseLoad"]).Equals("True");
                audio.isLoop = ((string)jsonObj["isLoop"]).Equals("True");

                audio.defaultVolume = System.Convert.ToSingle(jsonObj["defaultVolume"]);

                audio.audioScene = (string)jsonObj["audioScene"];
                audio.isActive = ((string)jsonObj["isActive"]).Equals("True");
                audio.audioNote = (string)jsonObj["audioNote"];

                audioList.Add(audio);
            }
        }
    }
	
    public static List<LocalData_AudioBean> GetAudios()
	{
		Read();
		
		// The cached list itself is returned, so a change made by one caller is seen by every
		// later caller.
		return audioList;
	}
}
