/*
 * Base scene object holding a type, an integer ID (default -1) and its position; Reset assigns a
 * fresh UUID.
 */
using UnityEngine;

public class Obj : MonoBehaviour
{
	protected OBJ_TYPE mObjType;
	public OBJ_TYPE ObjType 
    {
		get { return mObjType;}
	}
	
	public int ID = -1;
	
    public Vector3 Position 
    { 
        get { return transform.position; }
    }
	
	public virtual void Reset()
    {
		ID = UUID.GenUUID();
	}
	
	public virtual float Radius()
	{
		return 1f;
	}
}
