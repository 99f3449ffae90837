/*
 * Building kind of scene item, adding nothing to SceneItemGameData.
 */
using UnityEngine;

public class SceneBuildingGameData : SceneItemGameData {
}
