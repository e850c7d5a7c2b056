/// <summary>
/// 指定したゲームカメラのほうを向く
/// </summary>
public class DRBillboard : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 参照カメラ
    /// </summary>
    public UnityEngine.Camera RefCamera;

    /// <summary>
    /// 更新
    /// </summary>
    protected void Update()
    {
        if (null == this.RefCamera)
            return;

        // カメラへの方向にする
        var camDir = this.RefCamera.transform.TransformDirection(-UnityEngine.Vector3.forward);
        this.transform.rotation = UnityEngine.Quaternion.LookRotation(-camDir);
    }
}
