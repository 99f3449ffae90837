/*
 * Shows a popup for one item near the click point, with its name, its description and an attribute
 * panel picked by item type and sub type. Reset must run first, since every button reads the item
 * it stores. The buttons equip, unequip, use or delete that item, or move it between the backpack
 * and the current box, through the main player or the player data containers. Each button ends in
 * OnClickCloseBtn, which closes the popup and updates the backpack screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInfoRootLogic : UIBase<ItemInfoRootLogic>
{
    public Transform CenterPos;
    public Transform RootTrans;
    public UILabel ItemNameLabel;
    public UILabel ItemDescLabel;

    public GameObject EquipRoot;
    public GameObject ItemsRoot;

    //Equip
    public UIGrid EquipGride;
    public List<UISprite> EquipPicList;
    public List<UILabel> EquipLabelList;
    
    //Item
    public UIGrid ItemsGride;
    public List<UISprite> ItemsPicList;
    public List<UILabel> ItemsLabelList;

    private ItemDataGameData mCurItemData;

    public void Reset(Vector3 clickPos,ItemDataGameData data)
    {
        // The popup is placed at the click point, moved 60 units in x and 90 in y toward
        // CenterPos. For example, a click at (200, -150) relative to the center places it at (140,
        // -60).
        Vector3 relativePos =  CenterPos.InverseTransformPoint(clickPos);
        
        float xOffset = 60;
        float yOffset = 90;

        float selfXOffset = 0;
        float selfYOffset = 0;

        if(relativePos.x < 0)
        {
            selfXOffset = relativePos.x + xOffset;
        }else
        {
            selfXOffset = relativePos.x - xOffset;
        }

        if(relativePos.y < 0)
        {
            selfYOffset = relativePos.y + yOffset;
        }else
        {
            selfYOffset = relativePos.y - yOffset;
        }

        RootTrans.localPosition = new Vector3(selfXOffset,selfYOffset,0);

        // Stored for the buttons, which act on this same item after Reset returns.
        mCurItemData = data;

        ItemNameLabel.text = mCurItemData.ItemData.ItemNameS;
        ItemDescLabel.text = mCurItemData.ItemData.DescriptionS;

        if(mCurItemData.ItemData.ItemTypeE == ITEM_TYPE.EQUIP)
        {
            // Among throw items, bombs show attack on the equip panel, and any other throw item
            // lists its food effects on the items panel.
            if(mCurItemData.ItemData.SubType == (int)EQUIP_PART_TYPE.THROW_ITEM)
            {
                if(mCurItemData.EquipData.WeaponTypeE == WEAPON_TYPE.BOMB)
                {
                    NGUITools.SetActive(EquipRoot,true);
                    NGUITools.SetActive(ItemsRoot,false);

                    // Only the first of the two equip slots is used here.
                    NGUITools.SetActive(EquipPicList[0].gameObject,true);
                    NGUITools.SetActive(EquipPicList[1].gameObject,false);

                    EquipPicList[0].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.ATK);

                    // The icon is resized to the width and height GameDefine gives for its sprite
                    // name.
                    Vector2 size = GameDefine.GetAttrIconSizeDic(EquipPicList[0].spriteName);

                    EquipPicList[0].width = (int)size.x;
                    EquipPicList[0].height = (int)size.y;

                    EquipLabelList[0].text = string.Format("+{0}",mCurItemData.EquipData.Atk);

                    EquipGride.Reposition();
                }else
                {
                    NGUITools.SetActive(EquipRoot,false);
                    NGUITools.SetActive(ItemsRoot,true);

                    // Slot i shows effect i of FoodEffectVal; slots beyond the effect count are
                    // hidden.
                    for(int i = 0;i < ItemsPicList.Count;i++)
                    {
                        if(i < mCurItemData.EquipData.FoodEffectVal.Count)
                        {
                            NGUITools.SetActive(ItemsPicList[i].gameObject,true);

                            // REMOVE_CONDITION picks one of three sprites by its value and always
                            // shows -1 as its label.
                            if(mCurItemData.EquipData.FoodEffectVal[i].Key == ATTRIBUTE_TYPE.REMOVE_CONDITION)
                            {
                                if(mCurItemData.EquipData.FoodEffectVal[i].Value == 1)
                                {
                                    ItemsPicList[i].spriteName = @"hanleng";
                                }else if(mCurItemData.EquipData.FoodEffectVal[i].Value == 2)
                                {
                                    ItemsPicList[i].spriteName = @"zhongdu";
                                }else if(mCurItemData.EquipData.FoodEffectVal[i].Value == 3)
                                {
                                    ItemsPicList[i].spriteName = @"shengbing";
                                }

                                Vector2 size = GameDefine.GetAttrIconSizeDic(ItemsPicList[i].spriteName);
                                
                                ItemsPicList[i].width = (int)size.x;
                                ItemsPicList[i].height = (int)size.y;
                                
                                ItemsLabelList[i].text = string.Format("-1");
                            }else if(mCurItemData.EquipData.FoodEffectVal[i].Key == ATTRIBUTE_TYPE.SICK_VAL ||mCurItemData.EquipData.FoodEffectVal[i].Key == ATTRIBUTE_TYPE.COLD_LIMIT)
                            {
                                // SICK_VAL and COLD_LIMIT effects hide their icon and leave the
                                // label text unchanged.
                                ItemsPicList[i].gameObject.SetActive(false);
                            }else
                            {
                                ItemsPicList[i].spriteName = GameDefine.GetAttributeIcon(mCurItemData.EquipData.FoodEffectVal[i].Key);

                                Vector2 size = GameDefine.GetAttrIconSizeDic(ItemsPicList[i].spriteName);
                                
                                ItemsPicList[i].width = (int)size.x;
                                ItemsPicList[i].height = (int)size.y;

                                // Non-negative values get a plus sign, so 5 shows +5 and -3 shows
                                // -3.
                                if(mCurItemData.EquipData.FoodEffectVal[i].Value >= 0)
                                {
                                    ItemsLabelList[i].text = string.Format("+{0}",mCurItemData.EquipData.FoodEffectVal[i].Value);
                                }else
                                {
                                    ItemsLabelList[i].text = string.Format("{0}",mCurItemData.EquipData.FoodEffectVal[i].Value);
                                }
                            }
                        }else
                        {
                            NGUITools.SetActive(ItemsPicList[i].gameObject,false);
                        }
                    }
                }

                // Repositions the items grid after both throw-item branches, even when the bomb
                // branch hid it.
                ItemsGride.Reposition();
            }
            else if(mCurItemData.ItemData.SubType == (int)EQUIP_PART_TYPE.WEAPON)
            {
                // Weapons show only attack, in the same way as bombs.
                NGUITools.SetActive(EquipRoot,true);
                NGUITools.SetActive(ItemsRoot,false);
                
                NGUITools.SetActive(EquipPicList[0].gameObject,true);
                NGUITools.SetActive(EquipPicList[1].gameObject,false);
                
                EquipPicList[0].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.ATK);

                Vector2 size = GameDefine.GetAttrIconSizeDic(EquipPicList[0].spriteName);
                
                EquipPicList[0].width = (int)size.x;
                EquipPicList[0].height = (int)size.y;
                
                EquipLabelList[0].text = string.Format("+{0}",mCurItemData.EquipData.Atk);
                
                EquipGride.Reposition();

            }
            else if(mCurItemData.ItemData.SubType == 3)
            {
                // Sub type 3 shows neither panel, the same as items that are not of type EQUIP.
                NGUITools.SetActive(EquipRoot,false);
                NGUITools.SetActive(ItemsRoot,false);
            }
            else
            {
                // Every other equipment sub type shows defense as a percentage in the first slot
                // and cold defense in the second.
                NGUITools.SetActive(EquipRoot,true);
                NGUITools.SetActive(ItemsRoot,false);
                
                NGUITools.SetActive(EquipPicList[0].gameObject,true);
                NGUITools.SetActive(EquipPicList[1].gameObject,true);
                
                EquipPicList[0].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.DEF);
                EquipLabelList[0].text = string.Format("+{0}%",mCurItemData.EquipData.Def);
                
                EquipPicList[1].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.COLD_LIMIT);
                EquipLabelList[1].text = string.Format("+{0}",mCurItemData.EquipData.ColdDefVal);

                Vector2 size = GameDefine.GetAttrIconSizeDic(EquipPicList[0].spriteName);
                
                EquipPicList[0].width = (int)size.x;
                EquipPicList[0].height = (int)size.y;

                size = GameDefine.GetAttrIconSizeDic(EquipPicList[1].spriteName);
                
                EquipPicList[1].width = (int)size.x;
                EquipPicList[1].height = (int)size.y;
                
                EquipGride.Reposition();
            }
        }else
        {
            NGUITools.SetActive(EquipRoot,false);
            NGUITools.SetActive(ItemsRoot,false);
        }
    }
    
    public void OnClickCloseBtn()
    {
        UIManager.Instance.CloseUI (UIInfo.ItemInfoRoot);
        // Lets the backpack screen redraw after any change made from this popup.
        UIManager.Instance.UpdateBackPackUI ();
    }

    public void OnClickDeleteBtn()
    {
        ItemContainer container = PlayerData.GetItemContainerByType (mCurItemData.ContainerType);
        // Equipped items are unequipped with UnEquipItem's extra arguments; all others are removed
        // from the container named by their ContainerType.
        if (mCurItemData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
        {
            ObjManager.Instance.MainPlayer.UnEquipItem (mCurItemData,null,true);
        } else
        {
            container.RemoveItem (mCurItemData);
        }

        OnClickCloseBtn ();
    }

    public void OnClickEquipBtn()
    {
        ObjManager.Instance.MainPlayer.EquipItem (mCurItemData);

        OnClickCloseBtn ();
    }

    public void OnClickUnEquipBtn()
    {
        // UnEquipItem reports success. On failure the popup stays open and only a debug message is
        // logged.
        if (ObjManager.Instance.MainPlayer.UnEquipItem (mCurItemData))
        {
            OnClickCloseBtn ();
        } else
        {
            Debug.Log ("Can't unEquip ");
        }
    }

    public void OnClickUseBtn()
    {
        ObjManager.Instance.MainPlayer.UseItem(mCurItemData);

        OnClickCloseBtn ();
    }


    public void OnClickPickBtn()
    {
        // The tip appears only for items not yet marked IsInBag, and only when the backpack has
        // room for them.
        if (mCurItemData.IsInBag == false && PlayerData.BackPackContainer.IsContainerHaveEnoughSize (mCurItemData))
        {
            GetItemTipLogic.GetItem(mCurItemData.ItemId,mCurItemData.StackNum);
        }

        // When the backpack lacks room nothing moves, yet the popup still closes.
        if (PlayerData.BackPackContainer.IsContainerHaveEnoughSize (mCurItemData))
        {
            PlayerData.BackPackContainer.AddItem (mCurItemData);
            PlayerData.CurBoxContainer.RemoveItem (mCurItemData);
        } 

        OnClickCloseBtn ();
    }
    
    public void OnClickDropBtn()
    {
        // Moves the item from the backpack into the current box when the box has room; either way
        // the popup closes.
        if (PlayerData.CurBoxContainer.IsContainerHaveEnoughSize (mCurItemData))
        {
            PlayerData.CurBoxContainer.AddItem (mCurItemData);
            PlayerData.BackPackContainer.RemoveItem (mCurItemData);
        }

        OnClickCloseBtn ();
    }
}
