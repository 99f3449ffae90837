/*
 * Mail window: Reset builds enough list rows for PlayerData.MailBoxDataList, sorts the mails and
 * opens the first one. Clicking a row makes it the single highlighted row and fills the detail
 * panel. The Collect and Delete buttons act on that mail and then rebuild the list. While the
 * window is enabled the game clock is stopped and the minimap picture is hidden. The building icon
 * passed to Reset is kept so the close button can refresh it from PlayerData.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using static DelegateDefine;

public class MailBoxRootLogic : UIBase<MailBoxRootLogic> {
	

	public List<MailBoxItem> MailItemList;
	
	public UILabel TitleLabel;
	public UILabel DescLabel;
	
	public List<UISprite> ItemIconPic;
	public List<UILabel> ItemNumLabel;
	
	public UIButton CollectBtn;
	public UIButton DeleteBtn;
	
	public UIGrid MailItemGride;
	
	public GameObject InfoRoot;
	
	public UISprite BuildingIconPic;

	MailGameData mCurMailData;
	
	/// <summary>
	/// Time.timeScale 0 freezes scaled-time gameplay while mail is read; OnDisable sets it back to
	/// 1 and shows the minimap picture again.
	/// </summary>
	void OnEnable(){
		MiniMapUILogic.Instance.MapPicObj.SetActive(false);
		Time.timeScale = 0;
		Platform.showFeatureView();
	}
	
	void OnDisable(){
		MiniMapUILogic.Instance.MapPicObj.SetActive(true);
		Time.timeScale = 1;	
		Platform.hideFeatureView();
	}
	
	/// <summary>
	/// MailItemList must hold at least one row, which is cloned as the template. Rows are only ever
	/// added, never removed, and spare ones are hidden.
	/// </summary>
	public void Reset(UISprite itemPic){
		BuildingIconPic = itemPic;
		int addNum = PlayerData.MailBoxDataList.Count - MailItemList.Count;
		if(addNum > 0){
			for(int i = 0 ; i < addNum ; i++){			
				GameObject obj = Instantiate(MailItemList[0].gameObject);
				obj.transform.parent = MailItemList[0].transform.parent;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.name = (i+1).ToString();
				MailBoxItem item = obj.GetComponent<MailBoxItem>();
				MailItemList.Add(item);
			}
		}
		//根据按钮状态 进行排序
		PlayerData.MailBoxDataList.Sort((x,y)=>{
			// New mails come first; within the same state a later ReceiveTime comes first. For
			// example, x at 100 and y at 200 returns 100, so the mail received at 200 is placed
			// ahead.
			if(x.IsNew && !y.IsNew){
				return -1;
			}else if (!x.IsNew && y.IsNew){
				return 1;
			}else{
				return (int)(y.ReceiveTime - x.ReceiveTime);
			}
		});
		for(int i = 0 ; i < MailItemList.Count ; i++){
			if(i < PlayerData.MailBoxDataList.Count){
				NGUITools.SetActive(MailItemList[i].gameObject,true);
				MailItemList[i].Reset(PlayerData.MailBoxDataList[i]);
			}else{
				NGUITools.SetActive(MailItemList[i].gameObject,false);
			}
		}
		MailItemGride.Reposition();
		
		InfoRoot.SetActive(false);
		// Opening the first row marks it read, so a mail is selected whenever the list is not
		// empty.
		if(MailItemList[0].gameObject.activeInHierarchy){
			MailItemList[0].OnClickItem();
		}
	}

	MailBoxItem mCurItem;
	/// <summary>
	/// mCurItem tracks the highlighted row so that only one row is highlighted at a time.
	/// </summary>
	public void OnClickMailItem(MailBoxItem mailItem){
		if(mCurItem != null){
			mCurItem.UnSelectItem();
		}
		mCurItem = mailItem;
		mCurItem.SelectItem();
		ResetMailInfo(mCurItem.CurData);	
	}
	
	public void ResetMailInfo(MailGameData data){
		mCurMailData = data;
		if(mCurMailData != null){
			InfoRoot.SetActive(true);
			
			TitleLabel.text = mCurMailData.TextData.MailName;
			DescLabel.text = mCurMailData.TextData.Text;
			if(mCurMailData.ItemIdList != null && mCurMailData.ItemIdList.Count > 0){
				// Icon slots and count labels are parallel lists, and ItemNumList is read at the
				// same index as ItemIdList. Items beyond the number of slots are not shown.
				for(int i = 0 ; i < ItemIconPic.Count ; i++){
					if(i < mCurMailData.ItemIdList.Count){
						
						NGUITools.SetActive(ItemIconPic[i].gameObject,true);
						ItemIconPic[i].spriteName = DataManager.GetItemDataById(mCurMailData.ItemIdList[i]).BackPackIcon;
						ItemIconPic[i].MakePixelPerfect();
						ItemNumLabel[i].text = mCurMailData.ItemNumList[i].ToString();
					}else{
						NGUITools.SetActive(ItemIconPic[i].gameObject,false);
	
					}
				}
				CollectBtn.isEnabled = true;
			}else{
				for(int i = 0 ; i < ItemIconPic.Count ; i++){
					NGUITools.SetActive(ItemIconPic[i].gameObject,false);
				}
				CollectBtn.isEnabled = false;			
			}
			
			if(mCurMailData.IsCanDelete){
				DeleteBtn.isEnabled = true;
			}else{
				DeleteBtn.isEnabled = false;			
			}
		}else{
			InfoRoot.SetActive(false);
		}
	}

	public void OnClickDeleteBtn(){
		PlayerData.DeleteMail(mCurMailData);
		Reset(BuildingIconPic);
	}
	
	/// <summary>
	/// The list is rebuilt only when CollectMail reports success; otherwise the panel stays as it
	/// is.
	/// </summary>
	public void OnClickCollectBtn(){
		if(PlayerData.CollectMail(mCurMailData)){
			Reset(BuildingIconPic);
		}
	}

	public void OnClickCloseBtn(){
		// BuildingIconPic is the sprite handed to Reset, so Reset must have run before the window
		// is closed.
		BuildingIconPic.spriteName = PlayerData.GetMailPic();
		UIManager.Instance.CloseUI(UIInfo.MailBoxRoot);	
	}

	

	

}
