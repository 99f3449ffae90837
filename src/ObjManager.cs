/*
 * Builds and dresses the main player and instantiates scene items, weapons and NPCs on request.
 * CreateMainPlayer instantiates the player prefab once, places it, and passes its equipped model
 * names to LoadPlayerVisual. LoadPlayerVisual compares each of the four part slots (head 0, body
 * 1, leg 2, bag 3) against the player's target and displayed ids, and queues asynchronous bundle
 * loads only for parts that must change. Each finished load arrives in OnLoadPlayerPartFinished,
 * which fits the mesh onto the player and counts completions against the total LoadPlayerVisual
 * expects. The two counters are state shared by those two methods.
 */
using System;
using UnityEngine;

// Description:  场景物体管理器
public class ObjManager : Singleton<ObjManager> {
	//-主Player
	private MainPlayerCtl mMainPlayer;
	/// <summary>
	/// Set by CreateMainPlayer. While it is non-null, later CreateMainPlayer calls return without
	/// doing anything.
	/// </summary>
	public MainPlayerCtl MainPlayer{
		get{ return mMainPlayer;}
		set{ mMainPlayer = value;}
	}

	//-装备加载的个数
	private int mPlayerMeshLoadNum = 0;
	/// <summary>
	/// mPlayerMeshLoadNum counts finished part loads and mPlayerMeshLoadTargetNum is how many the
	/// last LoadPlayerVisual call expects. Both are zeroed at the start of that call and again when
	/// they meet, and they are shared by every player passed in.
	/// </summary>
	private int mPlayerMeshLoadTargetNum = 0;
	public void CreateMainPlayer(PlayerInitData initData) {
		if(mMainPlayer != null) return;
        GameManager gameMgr = SingletonDontDestoryUnity<GameManager>.Instance;
        PlayerDataManager playerData = gameMgr.PlayerData;
        GameObject graphObj = ResourcesManager.LoadAndInstantiate("PlayerRoot/PlayerRoot") as GameObject;
		// The y coordinate is replaced by SceneManager.GetHitHeight for that position.
		graphObj.transform.position = new Vector3(initData.Pos.x, SceneManager.GetHitHeight(initData.Pos), initData.Pos.z);
		graphObj.transform.eulerAngles = initData.Angle;
		mMainPlayer = graphObj.GetComponent<MainPlayerCtl>();

		// The camera look target gets the same angle as the body, so the view starts facing the
		// player's direction.
		mMainPlayer.CamLookTargetObj.eulerAngles = initData.Angle;
		mMainPlayer.Reset();
		mMainPlayer.ForceSetSpeed(Vector3.zero, Vector3.zero);
		//获得装备列表
        string[] modelNameList = playerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.EQUIP_PACK).GetEquipModelList();
		// The equipment list is read as head 0, body 1, leg 2, bag 3. Index 3 is passed first
		// because LoadPlayerVisual takes the bag id first.
		LoadPlayerVisual(mMainPlayer, modelNameList[3], modelNameList[0], modelNameList[1], modelNameList[2]);

        //随机对话
        int rdNum = UnityEngine.Random.Range(0, 5);
        // Range gives 0 to 4, so values 0 to 2 (three chances in five) show a line two seconds
        // later, and 3 or 4 show nothing.
        if (rdNum < 3)
        {
            vp_Timer.In(2, delegate()
            {
                // IsNight is read when the timer fires, not when the player is created. Night uses
                // texts 3601 to 3603 and day uses 3701 to 3703.
                if (!gameMgr.IsNight)
                {
                    if (rdNum == 0)
                    {
                        PlayerDialog.StaticShowWord(DataManager.GetTextById(3701));
                    }
                    else if (rdNum == 1)
                    {
                        PlayerDialog.StaticShowWord(DataManager.GetTextById(3702));
                    }
                    else if (rdNum == 2)
                    {
                        PlayerDialog.StaticShowWord(DataManager.GetTextById(3703));
                    }
                }
                else
                {
                    if (rdNum == 0)
                    {
                        PlayerDialog.StaticShowWord(DataManager.GetTextById(3601));
                    }
                    else if (rdNum == 1)
                    {
                        PlayerDialog.StaticShowWord(DataManager.GetTextById(3602));
                    }
                    else if (rdNum == 2)
                    {
                        PlayerDialog.StaticShowWord(DataManager.GetTextById(3603));
                    }
                }
            
            }, null);
        }
	}
	
	//-装载装备
	public void LoadPlayerVisual(MainPlayerCtl player, string partBagId, string partHeadId, string partBodyId, string partLegId) {
		//2 load parts
		mPlayerMeshLoadNum = 0;
		// Zeroing both counters here means completions from earlier loads of a part still being
		// loaded count toward this call's total.
		mPlayerMeshLoadTargetNum = 0;
		
		bool isChangeBag = false;
		bool isChangeHead = false;
		bool isChangeBody = false;
		bool isChangeLeg = false;

		// Leg slot, with three cases. First case: the requested id is a new target. If it also
		// differs from the displayed part, it is counted and any older load is detached so its
		// result is dropped. Second case: the new target equals the displayed part, so only the
		// pending load is dropped. Third case: the target is unchanged, so a mismatch is still
		// counted but a new load starts only if none is in flight. For example, with head "A"
		// displayed, a call with "B" starts a load; a second call with "B" before it ends counts
		// one and starts nothing.
		if(!partLegId.Equals(player.TargetPartModelId[2])) {
			player.SetTargetPartObjId(EQUIP_PART_TYPE.LEG,partLegId);
			if(!partLegId.Equals(player.PartModelId[2])) {
				mPlayerMeshLoadTargetNum++;
				if(player.LoadingModelData[2] != null) {
					player.LoadingModelData[2].OnLoadFinished = null;
					player.LoadingModelData[2] = null;
				}
				isChangeLeg = true;
			}else {
				if(player.LoadingModelData[2] != null) {
					player.LoadingModelData[2].OnLoadFinished = null;
					player.LoadingModelData[2] = null;
				}
				isChangeLeg = false;
			}
		} else {
			if(!partLegId.Equals(player.PartModelId[2])) {
				mPlayerMeshLoadTargetNum++;
				if(player.LoadingModelData[2] == null) {
					isChangeLeg = true;
				}else {
					isChangeLeg = false;
				}
			}else {
				isChangeLeg = false;
			}
		}

		// Head and bag may be empty. An empty id clears both ids, cancels any pending load and
		// destroys the current part object, and no load is counted.
		if(!string.IsNullOrEmpty(partHeadId)) {
			if(!partHeadId.Equals(player.TargetPartModelId[0])) {
				player.SetTargetPartObjId(EQUIP_PART_TYPE.HEAD ,partHeadId);
				if(!partHeadId.Equals(player.PartModelId[0])) {
					mPlayerMeshLoadTargetNum++;
					if(player.LoadingModelData[0] != null) {
						player.LoadingModelData[0].OnLoadFinished = null;
						player.LoadingModelData[0] = null;
					}
					isChangeHead = true;
				}else {
					if(player.LoadingModelData[0] != null) {
						player.LoadingModelData[0].OnLoadFinished = null;
						player.LoadingModelData[0] = null;
					}
					isChangeHead = false;
				}
			}else {
				if(!partHeadId.Equals(player.PartModelId[0])) {
					mPlayerMeshLoadTargetNum++;
					if(player.LoadingModelData[0] == null) {
						isChangeHead = true;
					}else {
						isChangeHead = false;
					}
				}else {
					isChangeHead = false;
				}
			}
		} else {
			isChangeHead = false;
			player.TargetPartModelId[0] = string.Empty;
			player.PartModelId[0] = string.Empty;
			if(player.LoadingModelData[0] != null) {
				player.LoadingModelData[0].OnLoadFinished = null;
				player.LoadingModelData[0] = null;
				player.LoadingModelDataId[0] = -1;
			}
			if(player.PartModelObj[0] != null) {
				GameObject.Destroy(player.PartModelObj[0]);
			}
			player.PartModelObj[0] = null;
			
				
		}
		
		// Body follows the same rules as leg. Leg and body ids must not be null because Equals is
		// called on them.
		if(!partBodyId.Equals(player.TargetPartModelId[1])) {
			player.SetTargetPartObjId(EQUIP_PART_TYPE.BODY,partBodyId);
			if(!partBodyId.Equals(player.PartModelId[1])) {
				mPlayerMeshLoadTargetNum++;
				if(player.LoadingModelData[1] != null) {
					player.LoadingModelData[1].OnLoadFinished = null;
					player.LoadingModelData[1] = null;
				}
				isChangeBody = true;
			}else {
				if(player.LoadingModelData[1] != null) {
					player.LoadingModelData[1].OnLoadFinished = null;
					player.LoadingModelData[1] = null;
				}
				isChangeBody = false;
			}
		} else {
			if(!partBodyId.Equals(player.PartModelId[1])) {
				mPlayerMeshLoadTargetNum++;
				if(player.LoadingModelData[1] == null) {
					isChangeBody = true;
				}else {
					isChangeBody = false;
				}
			}else {
				isChangeBody = false;
			}
		}
		if(!string.IsNullOrEmpty(partBagId)) {
			if(!partBagId.Equals(player.TargetPartModelId[3])) {
				player.SetTargetPartObjId(EQUIP_PART_TYPE.BAG,partBagId);
				if(!partBagId.Equals(player.PartModelId[3])) {
					mPlayerMeshLoadTargetNum++;
					if(player.LoadingModelData[3] != null) {
						player.LoadingModelData[3].OnLoadFinished = null;
						player.LoadingModelData[3] = null;
					}
					isChangeBag = true;
				}else {
					if(player.LoadingModelData[3] != null) {
						player.LoadingModelData[3].OnLoadFinished = null;
						player.LoadingModelData[3] = null;
					}
					isChangeBag = false;
				}
			}else {
				if(!partBagId.Equals(player.PartModelId[3])) {
					mPlayerMeshLoadTargetNum++;
					if(player.LoadingModelData[3] == null) {
						isChangeBag = true;
					}else {
						isChangeBag = false;
					}
				}else {
					isChangeBag = false;
				}
			}
		}else {
			isChangeBag = false;
			player.TargetPartModelId[3] = string.Empty;
			player.PartModelId[3] = string.Empty;
			if(player.LoadingModelData[3] != null) {
				player.LoadingModelData[3].OnLoadFinished = null;
				player.LoadingModelData[3] = null;
				player.LoadingModelDataId[3] = -1;
			}
			if(player.PartModelObj[3] != null) {
				GameObject.Destroy(player.PartModelObj[3]);
			}
			player.PartModelObj[3] = null;
		}

		// Each load gets an object array of { LoadModelMeshData, player }, which
		// OnLoadPlayerPartFinished reads by position. Its slot index is (int)EQUIP_PART_TYPE, so
		// those enum values must equal the array indices used above. LoadingModelDataId is -1 when
		// LoadBundleInList returns null.
		if(isChangeLeg) {//-	裤子
			LoadModelMeshData partData = new LoadModelMeshData(partLegId ,(int)EQUIP_PART_TYPE.LEG);
			player.LoadingModelData[2] = DoodleSimpleBundleTool.LoadBundleInList(partLegId, DoodleSimpleBundleTool.ModelBundlePath,  OnLoadPlayerPartFinished, null, new object[]{partData, player});
			player.LoadingModelDataId[2] = (player.LoadingModelData[2] == null ? -1 : player.LoadingModelData[2].ID);
		}
		if(isChangeBag) {//-背包
			LoadModelMeshData partData = new LoadModelMeshData(partBagId ,(int)EQUIP_PART_TYPE.BAG);
			player.LoadingModelData[3] = DoodleSimpleBundleTool.LoadBundleInList(partBagId, DoodleSimpleBundleTool.ModelBundlePath,  OnLoadPlayerPartFinished, null, new object[]{partData, player});
			player.LoadingModelDataId[3] = (player.LoadingModelData[3] == null ? -1 : player.LoadingModelData[3].ID);
		}
		if(isChangeHead) {//-头部
			LoadModelMeshData partData = new LoadModelMeshData(partHeadId ,(int)EQUIP_PART_TYPE.HEAD);
			player.LoadingModelData[0] = DoodleSimpleBundleTool.LoadBundleInList(partHeadId, DoodleSimpleBundleTool.ModelBundlePath,  OnLoadPlayerPartFinished, null, new object[]{partData, player});
			player.LoadingModelDataId[0] = (player.LoadingModelData[0] == null ? -1 : player.LoadingModelData[0].ID);
		}
		if(isChangeBody) {//-身体
			LoadModelMeshData partData = new LoadModelMeshData(partBodyId ,(int)EQUIP_PART_TYPE.BODY);
			player.LoadingModelData[1] = DoodleSimpleBundleTool.LoadBundleInList(partBodyId, DoodleSimpleBundleTool.ModelBundlePath,  OnLoadPlayerPartFinished, null, new object[] {partData, player});
			player.LoadingModelDataId[1] = (player.LoadingModelData[1] == null ? -1 : player.LoadingModelData[1].ID);
		}
        
	}
	//-加载装备回调
	public void OnLoadPlayerPartFinished(object objBundle, object[] param) {
		// A param array without a MainPlayerCtl at index 1 ends the callback before anything
		// changes.
		MainPlayerCtl player = param[1] as MainPlayerCtl;
		if(player == null) return;
		LoadModelMeshData partData = param[0] as LoadModelMeshData;
		GameObject part = objBundle as GameObject;
		// Any part already in this slot is destroyed before the new one replaces it.
		if(player.PartModelObj[partData.ModelPart]!= null) {
			GameObject.Destroy(player.PartModelObj[partData.ModelPart]);
			player.PartModelObj[partData.ModelPart] = null;
		}
		player.PartModelObj[partData.ModelPart] = part;
		player.PartModelId[partData.ModelPart] = partData.ModelName;

		// Clearing the loading slot lets a later LoadPlayerVisual call with the same target start
		// a fresh load if the id changes again.
		player.LoadingModelData[partData.ModelPart] = null;	 
		player.LoadingModelDataId[partData.ModelPart] = -1;

		DoodleSimpleBundleTool.ResetShader(part.transform, "Outline_/OutLineHighLightSelfIllumVirtualLightDir");
		part.name = ((EQUIP_PART_TYPE)partData.ModelPart).ToString();
		// Parts are first parented under the player's third child at its origin. The head is moved
		// to HeadRoot further down.
		part.transform.parent = player.transform.GetChild(2);
		part.transform.localPosition = Vector3.zero;
        part.layer = (int)GameObjectLayer.xRay;
        Material xRayMat = (ResourcesManager.LoadAndInstantiate("Material/XRay") as Material);
        GameObject renderObj = null;
        // The renderer is on the part itself or, failing that, on its first child.
        if (part.renderer != null)
        {
            renderObj = part;
        }
        else 
        {
            renderObj = part.transform.GetChild(0).gameObject;
        }
        // The renderer ends up with two materials: its own, then the XRay material given the same
        // _MainTex. The first is also the material tinted by SetMatColor.
        Material oldMat = renderObj.renderer.material;
        xRayMat.SetTexture("_MainTex", oldMat.GetTexture("_MainTex"));
        Material[] shareMatArray = new Material[2] { renderObj.renderer.material, xRayMat };
        renderObj.renderer.materials = shareMatArray;
        SetMatColor(oldMat, !SingletonDontDestoryUnity<GameManager>.Instance.IsNight);
		// Body, leg and bag meshes are rebound to the player's skeleton. The head is simply
		// attached to HeadRoot with an identity local transform.
		if(partData.ModelPart!=(int)EQUIP_PART_TYPE.HEAD)
		{
			DoodleSimpleBundleTool.RebuildBones(player.gameObject, part);
		}else{
			part.transform.parent = player.HeadRoot;
			part.transform.localPosition = Vector3.zero;
			part.transform.localRotation = Quaternion.identity;
			part.transform.localScale = Vector3.one;
		}
		// A part loaded while the player is inactive stays hidden, matching the player.
		if(player.gameObject.activeInHierarchy) {
			part.gameObject.SetActive(true);
		}else {
			part.gameObject.SetActive(false);
		}
		mPlayerMeshLoadNum++;
		// Only when every expected part has arrived does the main player raise OnMeshLoadFinished
		// and, on high-class phones, create or reset a RealTimeShadow on its object. Then both
		// counters return to zero.
		if(mPlayerMeshLoadNum == mPlayerMeshLoadTargetNum) {
			if(player.ObjType == OBJ_TYPE.MAIN_PLAYER) {
				GlobalEvent.OnMeshLoadFinished();
				//change shadow	
                if (GameSettingData.GetPhoneClass() == PHONE_CLASS.HIGH) {
                    if (!SingletonUnity<RealTimeShadow>.Exists)
                    {
                        GameObject shadowObj = new GameObject("RealTimeShadow");
                        RealTimeShadow shadowCom=shadowObj.AddComponent<RealTimeShadow>();
                        shadowCom.Reset(player.gameObject);
                    }
                    else
                    {
                        SingletonUnity<RealTimeShadow>.Instance.Reset(player.gameObject);
                    }
                } 
			}
			mPlayerMeshLoadNum = 0;
			mPlayerMeshLoadTargetNum = 0;
		}
	}

    /// <summary>
    /// Tints an equipment material. The isNight branch uses darker greys for _Color and
    /// _DefaultColor and a darker _RimColor. Highlight colour, power, light colour and light
    /// direction are the same in both branches.
    /// </summary>
    static public void SetMatColor(Material partMat, bool isNight) {
        if (isNight)
        {
            partMat.SetColor("_Color",new Color(0.274509817f, 0.274509817f, 0.274509817f, 1f));
            partMat.SetColor("_DefaultColor", new Color(0.313725501f, 0.313725501f, 0.313725501f, 1f));
            partMat.SetColor("_HighLightColor", new Color(0.141176477f, 0.121568635f, 0.09411765f, 1f));
            partMat.SetFloat("_PowValue", 1.0f);
            partMat.SetColor("_LightColor", new Color(0.87058824f, 0.93333334f, 0.95686275f, 1f));
            partMat.SetColor("_RimColor", new Color(0.10980392f, 0.09411765f, 0.09411765f, 1f));
            partMat.SetVector("_LightDir", new Vector3(44f, 92f, 19f));
        }
        else 
        {
            partMat.SetColor("_Color",new Color(0.5372549f, 0.5372549f, 0.5372549f, 1f));
            partMat.SetColor("_DefaultColor", new Color(0.5372549f, 0.5372549f, 0.5372549f, 1f));
            partMat.SetColor("_HighLightColor", new Color(0.141176477f, 0.121568635f, 0.09411765f, 1f));
            partMat.SetFloat("_PowValue", 1.0f);
            partMat.SetColor("_LightColor", new Color(0.87058824f, 0.93333334f, 0.95686275f, 1f));
            partMat.SetColor("_RimColor", new Color(0.266666681f, 0.23529412f, 0.21176471f, 1f));
            partMat.SetVector("_LightDir", new Vector3(44f, 92f, 19f));
        }
    }
	
	/// <summary>
	/// Callback type for GetSceneItemObj. It receives the new instance together with the data that
	/// was passed in.
	/// </summary>
	public delegate void OnGetSceneItemObjDele(GameObject obj , SceneItemGameData data);

	/// <summary>
	/// Loads synchronously from Resources under SceneItemPrefab/ and calls back before returning.
	/// With null data or a failed load, the callback is never called.
	/// </summary>
	public void GetSceneItemObj(SceneItemGameData data , OnGetSceneItemObjDele onLoadFinished){
		if(data != null) {
            GameObject obj = ResourcesManager.LoadAndInstantiate("SceneItemPrefab/" + data.ItemData.PrefabName) as GameObject;
            if (obj != null)
            {
                onLoadFinished.Invoke(obj, data);
            }
		}
	}
    public delegate void OnGetWeaponObjDele(GameObject obj, EquipBaseGameData data);
    /// <summary>
    /// Works like GetSceneItemObj, but the prefab comes from WeaponPrefab/ and is named by the
    /// equip data.
    /// </summary>
    public void GetWeaponObj(EquipBaseGameData data, OnGetWeaponObjDele onLoadFinished) {
        if (data != null)
        {
            GameObject obj = ResourcesManager.LoadAndInstantiate("WeaponPrefab/" + data.ItemData.EquipData.PrefabName) as GameObject;
            if (obj != null)
            {
                onLoadFinished.Invoke(obj, data);
            }
        }
    }

    public NPCCtl FindObjInScene(long id) { 
        return null;
    }

    public delegate void OnGetNPCDele(GameObject obj , NPCInitData data);

    /// <summary>
    /// Loads the NPC model named by its NpcData from the "Npc" bundle path, asynchronously through
    /// the bundle list. The callback runs only after that load finishes, and never when the data is
    /// null or the NPC id is unknown.
    /// </summary>
    public void GetNPC(NPCInitData data, OnGetNPCDele onLoadFinished)
    {
        if (data != null) {
            NpcData npcData = DataManager.GetNpcDataById(data.NpcDataId);
            if (npcData != null)
            {
                DoodleSimpleBundleTool.LoadBundleInList(npcData.Model, "Npc", delegate(object objBundle, object[] paramArray)
                {
                    GameObject obj = objBundle as GameObject;
                    // Only direct children are moved to the NPC layer. The root and any deeper
                    // descendants keep their layers.
                    for (int i = 0; i < obj.transform.childCount; ++i)
                    {
                        obj.transform.GetChild(i).gameObject.layer = (int)GameObjectLayer.NPC;
                    }
                    onLoadFinished.Invoke(obj, data);
                }, null, new object[0]);
            }
        }
    }
}


/// <summary>
/// Spawn description for an NPC. GetNPC uses NpcDataId to look up the model, and the other fields
/// are carried through to the callback.
/// </summary>
public class NPCInitData { 
	public Vector3 Pos;
    public Vector3 Angle;
    public int NpcDataId;

	public int Hp;

	public bool IsNeedSave;
}
/// <summary>
/// Spawn position, facing and hit points for CreateMainPlayer, which uses Pos and Angle.
/// </summary>
public class PlayerInitData {
	public Vector3 Pos;
	public Vector3 Angle;
	public int Hp;

	public PlayerInitData(Vector3 pos ,  Vector3 angle , int hp) {
		Pos = pos;
		Angle = angle;
		Hp = hp;
	}
}

/// <summary>
/// Carries a part's model name and slot index through the bundle loader's parameter array to
/// OnLoadPlayerPartFinished.
/// </summary>
public class LoadModelMeshData {
	public string ModelName;
	public int ModelPart;

	public LoadModelMeshData(string modelName ,int part) {
		ModelName = modelName;
		ModelPart = part;
	}
}
