/*
 * Turns a harvestable scene resource into backpack items: CollectItem applies a hit and, once the
 * resource is used up, AddItem offers its configured item and count to the backpack. Only an
 * accepted item sends the object back to the scene manager; RecycleItem also hides it, while
 * PreRecycleItem leaves it visible so a felled tree can fall and fade first.
 */
using UnityEngine;

public class ResourceItemObj : SceneItemObj
{
    public GameObject SubObj;
    public GameObject SubObj2;
    public Material[] MatArray;

    /// <summary>
    /// Night tints every material white and day tints them gray; function types 1 and 3 then
    /// replace the base yaw-only rotation with data.UpDir as the up axis.
    /// </summary>
    public override void Reset (SceneItemGameData data)
    {
        base.Reset (data);

        if (SingletonDontDestoryUnity<GameManager>.Instance.IsNight)
        {
            for (int i = 0; i < MatArray.Length; i++)
            {
                MatArray[i].SetColor("_Color", Color.white);
            }
        }
        else
        {
            for (int i = 0; i < MatArray.Length; i++)
            {
                MatArray[i].SetColor("_Color", Color.gray);
            }
        }

        if (mCurData.ItemData.FunctionType == (int)RESOURCE_TYPE.GRASS)
        {
            transform.up = data.UpDir;
        }
        else if (mCurData.ItemData.FunctionType == (int)RESOURCE_TYPE.BERRY)
        {
            transform.up = data.UpDir;

            SubObj.SetActive (true);
        }
    }

    /// <summary>
    /// Tree and stone need damage strictly above WeaponMinDamage, so the default of 0 never harms
    /// them; grass and berries ignore damage.
    /// </summary>
    public bool CollectItem(int damage = 0)
    {
        if (CurData.ItemData.ResourceType == RESOURCE_TYPE.GRASS)
        {
            return RecycleItem();
        }
        else if (CurData.ItemData.ResourceType == RESOURCE_TYPE.TREE)
        {
            if (damage > CurData.ItemData.WeaponMinDamage)
            {
                CurData.HP -= damage;
                // With a full backpack false is returned and HP stays spent, so the next
                // qualifying hit retries collection.
                if (CurData.HP <= 0)
                {
                    if (PreRecycleItem())
                    {
                        SubObj.rigidbody.isKinematic = false;
                        SubObj.rigidbody.useGravity = true;

                        // A force of 100 away from the player, applied 8 units above the trunk,
                        // tips it over.
                        SubObj.rigidbody.AddForceAtPosition((transform.position - Singleton<ObjManager>.Instance.MainPlayer.transform.position).normalized * 100, SubObj.transform.position + Vector3.up * 8);


                        vp_Timer.In(1, () =>
                        {
                            SubObj.GetComponent<DisappearTreeObj>().Reset(3);
                        });
                        // After five seconds the tree is hidden and a copy of SubObj2 takes its
                        // place with the same pose, parent and layer.
                        vp_Timer.In(5, () =>
                        {
                            gameObject.SetActive(false);
                            GameObject obj = GameObject.Instantiate(SubObj2);
                            obj.transform.parent = gameObject.transform.parent;
                            obj.layer = gameObject.layer;
                            obj.transform.position = SubObj2.transform.position;
                            obj.transform.rotation = SubObj2.transform.rotation;
                        });
                        return true;
                    }
                }
            }
        }
        else if (CurData.ItemData.ResourceType == RESOURCE_TYPE.STONE)
        {
            if (damage > CurData.ItemData.WeaponMinDamage)
            {
                CurData.HP -= damage;
                if (CurData.HP <= 0)
                {
                    return RecycleItem();
                }
            }
        }
        else if (CurData.ItemData.ResourceType == RESOURCE_TYPE.BERRY)
        {
            if (PreRecycleItem())
            {
                SubObj.SetActive(false);
                return true;
            }
        }

        return false;
    }

    public bool PreRecycleItem()
    {
        if (AddItem())
        {
            SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.RescycleSceneItemObj(this);
            return true;
        }

        return false;
    }

    public bool RecycleItem()
    {
        if (AddItem())
        {
            gameObject.SetActive (false);
            SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.RescycleSceneItemObj(this);
            return true;
        }

        return false;
    }

    public bool AddItem()
    {
        PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
        ItemContainer container = playerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK);

        // The item is built with an INVALID container type and given the resource's item id and
        // count before the backpack takes it; the pickup tip shows only on success.
        ItemDataGameData item = new ItemDataGameData(ITEM_CONTAINER_TYPE.INVALID);
        item.ItemId = CurData.ItemData.ResourceItemId;
        item.StackNum = CurData.ItemData.ResourceItemNum;
        if (container.AddItem(item))
        {
            GetItemTipLogic.GetItem(CurData.ItemData.ResourceItemId, CurData.ItemData.ResourceItemNum, true);
            return true;
        }

        return false;
    }
}
