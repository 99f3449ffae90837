/*
 * A gun whose bullet count is pushed to the control-button label, and whose firing effects are
 * shown briefly on each shot. Shot and StopShot share one reusable timer handle. OnEnable and
 * OnDisable reset all effects.
 */
using UnityEngine;

public class WeaponGunObj : WeaponBaseObj
{
	private int mCurBullet;
	public int CurBullet
	{
		get { return mCurBullet; }
		set
		{
			mCurBullet = value;
			// The count is stored either way; the label is updated only when the button logic
			// exists.
			if(SingletonUnity<CtlBtnLogic>.Exists)
				SingletonUnity<CtlBtnLogic>.Instance.UpdateBulletNumLabel( mCurBullet, MaxBullet);
		}
	}

	public int MaxBullet
	{
		// Needs WeaponData with item and equip data already set.
		get { return WeaponData.ItemData.EquipData.BulletNum; }
	}

	public GameObject MuzzleFlash;
	public ParticleEmitter BulletSmoke;
	public ParticleSystem BulletShells;
	
	vp_Timer.Handle mFireEffectTimeHandle = new vp_Timer.Handle();
	public void Shot()
	{
		MuzzleFlash.SetActive(true);
		BulletSmoke.emit = true;
		BulletShells.Play();
		if(mFireEffectTimeHandle != null)
		{
			// Cancelling the pending stop means rapid shots keep the effects on until 0.1 seconds
			// after the last shot.
			mFireEffectTimeHandle.Cancel();
		}
		vp_Timer.In(0.1f, StopShot, mFireEffectTimeHandle);
	}
	public void StopShot()
	{
		MuzzleFlash.SetActive(false);
		BulletSmoke.emit = false;
		BulletShells.Stop();
	}
	
	void OnDisable() {
		if(BulletSmoke != null)
		{
			BulletSmoke.emit = false;
			BulletSmoke.ClearParticles();
		}
		if(BulletShells != null)
		{
			BulletShells.Stop();
		}
		
		this.MuzzleFlash.SetActive(false);
		mFireEffectTimeHandle.Cancel();
	}
	void OnEnable() {
		if(BulletSmoke != null)
		{
			BulletSmoke.emit = false;
			BulletSmoke.ClearParticles();
		}
		if(BulletShells != null)
		{
			BulletShells.Stop();
		}
		
		this.MuzzleFlash.SetActive(false);
	}
}
