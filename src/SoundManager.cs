/*
 * Records the current background music id and logs it, reading the enable flags from
 * GameSettingData; PlayBGMusic does nothing for an id that is already current.
 */
using UnityEngine;

// Sounds by SoundData id; there is no audio output here, so it keeps what is playing.
public class SoundManager : SingletonDontDestoryUnity<SoundManager>
{
	public int CurBGMId = -1;

	public bool EnableBGM
	{
		get { return GameSettingData.IsBGMEnable; }
		set { Debug.Log(value && CurBGMId >= 0 ? "BGM " + CurBGMId : "BGM off"); }
	}

	public bool EnableSFX
	{
		get { return GameSettingData.IsSFXEnable; }
		set { }
	}

	public void PlayBGMusic(int id, float fadeOutTime, float fadeInTime)
	{
		if (CurBGMId == id) return;
		CurBGMId = id;
		if (EnableBGM)
		{
			Debug.Log("BGM " + id);
		}
	}

	public void PlaySoundEffect(int id, float volume = 1f, Transform parent = null)
	{
	}

	public void PlaySoundEffectAtPos2(int id, Vector3 soundPos, Vector3 listenerPos)
	{
		SoundData data = DataManager.GetSoundDataById(id);
		// Plays only when the listener is within the table's MinDistance, passing the table's
		// Volume; for example, 12 apart with a MinDistance of 10 plays nothing.
		if (data != null && Vector3.Distance(soundPos, listenerPos) <= data.MinDistance)
		{
			PlaySoundEffect(id, data.Volume);
		}
	}
}
