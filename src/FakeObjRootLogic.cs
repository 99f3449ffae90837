/*
 * Shows or hides the preview root and scales MeshRoot uniformly. SetPicValue(2) doubles its size.
 */
using UnityEngine;

public class FakeObjRootLogic : MonoBehaviour
{
    public Transform MeshRoot;
    public Texture ModelPic;

    public void EnableFakeObjRoot()
    {
        gameObject.SetActive(true);
    }

    public void DisableFakeObjRoot()
    {
        gameObject.SetActive(false);
    }

    // 预览模型的缩放
    public void SetPicValue(float val)
    {
        MeshRoot.localScale = Vector3.one * val;
    }
}
