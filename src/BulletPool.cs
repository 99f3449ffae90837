/*
 * Keeps one hidden template object per projectile or effect type and a pool of clones built from
 * it. Start loads each template, parents it under this object, resets its local transform,
 * deactivates it and creates its pool with a create and destroy callback. The Get methods take an
 * instance from a pool and prepare it, and the Recycle methods deactivate it before returning it.
 * Clones are instantiated from inactive templates, so they start inactive until a getter or caller
 * activates them.
 */
using UnityEngine;

public class BulletPool : SingletonUnity<BulletPool>
{
    //修改crossbow.prefab要同时修改Shoot里的FireBullet方法
    GameObject mBulletPrefabObj;
    /// <summary>
    /// Pool of hit particle effects; its template is loaded from "Items/BulletEffect".
    /// </summary>
    public SimplePool<ParticleSystem> BulletSimplePool;

    //击中肉质油漆时的特效
    GameObject mBloodBulletPrefabObj;
    public SimplePool<ParticleSystem> BloodBulletPool;

    //落石(技能)
    GameObject mMissileStonePrefabObj;
    public SimplePool<MissileObj> MissileStonePool;

    //火弹
    GameObject mFireBombPrefabObj;
    public SimplePool<FireBombObj> FireBombPool;

    /// <summary>
    /// Hidden template that PlayerBombPool clones through CreatePlayerBomb.
    /// </summary>
    GameObject mPlayerBombPrefabObj;
    public SimplePool<PlayerBombObj> PlayerBombPool;

    /// <summary>
    /// Hidden template that TrapPool clones through CreateTrap.
    /// </summary>
    GameObject mTrapPrefabObj;
    public SimplePool<TrapObj> TrapPool;

    void Start()
    {
        // The loaded copy only serves as a template: it is parented here, given a zeroed local
        // transform and deactivated so that it never shows in the scene itself.
        mBulletPrefabObj = ResourcesManager.LoadAndInstantiate("Items/BulletEffect") as GameObject;
        mBulletPrefabObj.transform.parent = transform;
        mBulletPrefabObj.transform.localPosition = Vector3.zero;
        mBulletPrefabObj.transform.localRotation = Quaternion.identity;
        mBulletPrefabObj.transform.localScale = Vector3.one;
        mBulletPrefabObj.SetActive(false);

        BulletSimplePool = new SimplePool<ParticleSystem>();
        // Both particle pools are given 20 and the other pools 10 as the third argument; the pools
        // share DestroyBullet as their destroy callback.
        BulletSimplePool.Reset(CreateBullet, DestroyBullet, 20);

        //皮肉油漆
        mBloodBulletPrefabObj = ResourcesManager.LoadAndInstantiate("Items/BloodBullet") as GameObject;
        mBloodBulletPrefabObj.transform.parent = transform;
        mBloodBulletPrefabObj.transform.localPosition = Vector3.zero;
        mBloodBulletPrefabObj.transform.localRotation = Quaternion.identity;
        mBloodBulletPrefabObj.transform.localScale = Vector3.one;
        mBloodBulletPrefabObj.SetActive(false);

        BloodBulletPool = new SimplePool<ParticleSystem>();
        BloodBulletPool.Reset(CreateBloodBullet, DestroyBullet, 20);

        //落石
        mMissileStonePrefabObj = ResourcesManager.LoadAndInstantiate("Items/MissileStone") as GameObject;
        mMissileStonePrefabObj.transform.parent = transform;
        mMissileStonePrefabObj.transform.localPosition = Vector3.zero;
        mMissileStonePrefabObj.transform.localRotation = Quaternion.identity;
        mMissileStonePrefabObj.transform.localScale = Vector3.one;
        mMissileStonePrefabObj.SetActive(false);

        MissileStonePool = new SimplePool<MissileObj>();
        MissileStonePool.Reset(CreateMissileStone, DestroyMissile, 10);

        //火弹
        mFireBombPrefabObj = ResourcesManager.LoadAndInstantiate("Items/FireBomb") as GameObject;
        mFireBombPrefabObj.transform.parent = transform;
        mFireBombPrefabObj.transform.localPosition = Vector3.zero;
        mFireBombPrefabObj.transform.localRotation = Quaternion.identity;
        mFireBombPrefabObj.transform.localScale = Vector3.one;
        mFireBombPrefabObj.SetActive(false);

        FireBombPool = new SimplePool<FireBombObj>();
        FireBombPool.Reset(CreateFireBomb, DestroyFireBomb, 10);

        //玩家逃生导弹
        mPlayerBombPrefabObj = ResourcesManager.LoadAndInstantiate("Items/PlayerBomb") as GameObject;
        mPlayerBombPrefabObj.transform.parent = transform;
        mPlayerBombPrefabObj.transform.localPosition = Vector3.zero;
        mPlayerBombPrefabObj.transform.localRotation = Quaternion.identity;
        mPlayerBombPrefabObj.transform.localScale = Vector3.one;
        mPlayerBombPrefabObj.SetActive(false);

        PlayerBombPool = new SimplePool<PlayerBombObj>();
        PlayerBombPool.Reset(CreatePlayerBomb, DestroyPlayerBomb, 10);

        //陷阱
        mTrapPrefabObj = ResourcesManager.LoadAndInstantiate("Items/Trap") as GameObject;
        mTrapPrefabObj.transform.parent = transform;
        mTrapPrefabObj.transform.localPosition = Vector3.zero;
        mTrapPrefabObj.transform.localRotation = Quaternion.identity;
        mTrapPrefabObj.transform.localScale = Vector3.one;
        mTrapPrefabObj.SetActive(false);

        TrapPool = new SimplePool<TrapObj>();
        TrapPool.Reset(CreateTrap, DestroyTrap, 10);
    }

    /// <summary>
    /// Every Create method follows this pattern: clone the template, parent the clone under the
    /// pool object, zero its local position and rotation, and return the component that the pool
    /// stores.
    /// </summary>
    TrapObj CreateTrap(object data)
    {
        GameObject bulletObj = Instantiate(mTrapPrefabObj);
        bulletObj.transform.parent = transform;
        bulletObj.transform.localPosition = Vector3.zero;
        bulletObj.transform.localRotation = Quaternion.identity;

        return bulletObj.GetComponent<TrapObj>();
    }

    /// <summary>
    /// Destroy callbacks remove the whole GameObject, not just the component the pool holds.
    /// </summary>
    void DestroyTrap(TrapObj obj)
    {
        GameObject.Destroy(obj.gameObject);
    }


    public TrapObj GetTrap()
    {
        TrapObj b = TrapPool.Get();
        // SetActiveRecursively activates the object and all of its children.
        b.gameObject.SetActiveRecursively(true);
        return b;
    }

    public void RecycleTrap(TrapObj trap)
    {
        // Deactivating before Recycle keeps pooled instances hidden while they wait to be reused.
        trap.gameObject.SetActive(false);
        TrapPool.Recycle(trap);
    }

    //玩家逃生导弹
    PlayerBombObj CreatePlayerBomb(object data)
    {
        GameObject bulletObj = Instantiate(mPlayerBombPrefabObj);
        bulletObj.transform.parent = transform;
        bulletObj.transform.localPosition = Vector3.zero;
        bulletObj.transform.localRotation = Quaternion.identity;

        return bulletObj.GetComponent<PlayerBombObj>();
    }

    void DestroyPlayerBomb(PlayerBombObj obj)
    {
        GameObject.Destroy(obj.gameObject);
    }


    public PlayerBombObj GetPlayerBomb()
    {
        PlayerBombObj b = PlayerBombPool.Get();
        b.gameObject.SetActiveRecursively(true);
        return b;
    }

    public void RecyclePlayerBomb(PlayerBombObj bomb)
    {
        bomb.gameObject.SetActive(false);
        PlayerBombPool.Recycle(bomb);
    }

    //火弹
    FireBombObj CreateFireBomb(object data)
    {
        GameObject bulletObj = Instantiate(mFireBombPrefabObj);
        bulletObj.transform.parent = transform;
        bulletObj.transform.localPosition = Vector3.zero;
        bulletObj.transform.localRotation = Quaternion.identity;

        return bulletObj.GetComponent<FireBombObj>();
    }

    void DestroyFireBomb(FireBombObj obj)
    {
        GameObject.Destroy(obj.gameObject);
    }

    //落石
    MissileObj CreateMissileStone(object data)
    {
        GameObject bulletObj = Instantiate(mMissileStonePrefabObj);
        bulletObj.transform.parent = transform;
        bulletObj.transform.localPosition = Vector3.zero;
        bulletObj.transform.localRotation = Quaternion.identity;

        return bulletObj.GetComponent<MissileObj>();
    }

    void DestroyMissile(MissileObj obj)
    {
        GameObject.Destroy(obj.gameObject);
    }
    //皮肉特效
    ParticleSystem CreateBloodBullet(object data)
    {
        GameObject bulletObj = Instantiate(mBloodBulletPrefabObj);
        bulletObj.transform.parent = transform;
        bulletObj.transform.localPosition = Vector3.zero;
        bulletObj.transform.localRotation = Quaternion.identity;

        return bulletObj.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Unlike the other getters, this one does not change the active state, so the object stays
    /// inactive, as it was recycled or cloned, until the caller activates it.
    /// </summary>
    public FireBombObj GetFireBomb()
    {
        return FireBombPool.Get();
    }

    public void RecycleFireBomb(FireBombObj bomb)
    {
        bomb.gameObject.SetActive(false);
        FireBombPool.Recycle(bomb);
    }

    public MissileObj GetMissileStone()
    {
        MissileObj b = MissileStonePool.Get();
       b.gameObject.SetActive(true);
        return b;
    }

    public void RecycleMissileStone(MissileObj stone)
    {
        stone.gameObject.SetActive(false);
        MissileStonePool.Recycle(stone);
    }

    /// <summary>
    /// The argument is ignored; every clone comes from the same template.
    /// </summary>
    ParticleSystem CreateBullet(object data)
    {
        GameObject bulletObj = Instantiate(mBulletPrefabObj);
        bulletObj.transform.parent = transform;
        bulletObj.transform.localPosition = Vector3.zero;
        bulletObj.transform.localRotation = Quaternion.identity;

        return bulletObj.GetComponent<ParticleSystem>();
    }

    void DestroyBullet(ParticleSystem b)
    {
        GameObject.Destroy(b.gameObject);
    }

    public ParticleSystem GetBullet()
    {
        ParticleSystem b = BulletSimplePool.Get();
        // Turning the object off and then on forces a fresh activation even if it was still
        // active; Clear then drops any leftover particles before Play restarts emission.
        b.gameObject.SetActive(false);
        b.gameObject.SetActive(true);
        b.Clear();
        b.Play();
        return b;
    }

    public void RecycleBullet(ParticleSystem bullet)
    {
        bullet.gameObject.SetActive(false);
        BulletSimplePool.Recycle(bullet);
    }

    public ParticleSystem GetBloodBullet()
    {
        ParticleSystem b = BloodBulletPool.Get();
        // This getter does not first switch the object off, so an object that is still active does
        // not get a fresh activation; Clear and Play still restart its particles.
        b.gameObject.SetActive(true);
        b.Clear();
        b.Play();
        return b;
    }

    public void RecycleBloodBullet(ParticleSystem bullet)
    {
       bullet.gameObject.SetActive(false);
        BloodBulletPool.Recycle(bullet);
    }
}
