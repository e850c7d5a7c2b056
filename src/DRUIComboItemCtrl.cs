/*
 * Keeps a UI element on the screen position of an attached 3D transform each frame, and despawns
 * an attached recycled effect when the element is destroyed.
 */
using UnityEngine;

public class DRUIComboItemCtrl : MonoBehaviour {


    private Transform AttachTrans = null;
    private DRRecycleEffect Effect = null;
    /// <summary>
    /// 自分のトランスフォーム(Orthoカメラの中にいるデータ)
    /// </summary>
    private Transform MyTrans;

    void Awake()
    {
        MyTrans = transform;
    }

    public void AttachTransform(Transform AttachTrans)
    {
        this.AttachTrans = AttachTrans;
    }

    public void AttachEffect(DRRecycleEffect effect)
    {
        Effect = effect;
    }

    void Update()
    {
        // AttachTransform must be called before the first Update, because AttachTrans is read
        // every frame.
        MyTrans.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, AttachTrans.position);
    }

    /// <summary>
    /// アイテムUI撃破時に、指定のエフェクトを削除
    /// </summary>
    void OnDestroy()
    {
        if (Effect == null) return;

        Effect.Despawn();

        // Clearing the reference after Despawn stops the effect from being despawned twice.
        Effect = null;
    }

}
