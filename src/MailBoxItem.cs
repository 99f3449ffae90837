/*
 * One row in the mail list: shows the mail name, a tip marker while the mail is new or carries
 * items, and a selection highlight, and passes clicks to MailBoxRootLogic, which owns the
 * selection.
 */
using UnityEngine;

public class MailBoxItem : MonoBehaviour {

	public UILabel NameLabel;

	public UISprite TipPic;
	
	public UISprite SelectPic;
	
	private MailGameData mCurData;

	public MailGameData CurData{
		get{
			return mCurData;
		}
		set{
			mCurData = value;
		}
	}
	
	public void Reset(MailGameData data){
		mCurData = data;
		NameLabel.text = mCurData.TextData.MailName;
		// The tip reappears on the next Reset for any mail whose items are still uncollected, even
		// after it was read.
		if(mCurData.IsNew || ( mCurData.ItemIdList != null && mCurData.ItemIdList.Count > 0)){
			NGUITools.SetActive(TipPic.gameObject,true);
		}else{
			NGUITools.SetActive(TipPic.gameObject,false);			
		}
		UnSelectItem();
	}
	
	public void SelectItem(){
		NGUITools.SetActive(SelectPic.gameObject,true);
	}
	
	public void UnSelectItem(){
		NGUITools.SetActive(SelectPic.gameObject,false);		
	}

	public void OnClickItem(){
		// Clicking marks the mail read and hides its tip before the root fills the detail panel.
		mCurData.IsNew = false;
		NGUITools.SetActive(TipPic.gameObject,false);
		MailBoxRootLogic.Instance.OnClickMailItem(this);
	}
}
