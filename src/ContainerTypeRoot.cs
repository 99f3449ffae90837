/*
 * Holds an item container type chosen in the Unity inspector.
 */
using UnityEngine;

public class ContainerTypeRoot : MonoBehaviour {

    public ITEM_CONTAINER_TYPE ContainerType;
}
