/*
 * Holds a weapon's equip data and material, and reapplies the day or night material color half a
 * second after each Reset.
 */
using UnityEngine;

public class WeaponBaseObj : MonoBehaviour
{
	protected EquipBaseGameData mWeaponData;

	public Material WeaponMat;

	public EquipBaseGameData WeaponData {
		get {
			return mWeaponData;
		}
		set {
			mWeaponData = value;
		}
	}

	//replace fashion
	public void Reset(EquipBaseGameData data) {
		mWeaponData = data;
		//First time change color incorrectly , SetMatColor again
		vp_Timer.In(0.5f, () => {
			// The argument is true in daytime and false at night.
			ObjManager.SetMatColor(WeaponMat, !SingletonDontDestoryUnity<GameManager>.Instance.IsNight);
		}, null);
	}
}
