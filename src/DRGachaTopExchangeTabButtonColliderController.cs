/*
 * Disables this tab button's collider when the exchange tab changes and re-enables it once the
 * exchange list's visible move completes.
 */
using UnityEngine;

public class DRGachaTopExchangeTabButtonColliderController : MonoBehaviour
{
    [SerializeField]
    private Collider2D refCollider;

    /// <summary>
    /// 交換タブの切り替えが行われた時に、コライダーの切り替えを行う（移動演出が行われている間ボタンを多重でタップされないよう無効化する）
    /// </summary>
    private void OnModifiedExchangeTabType()
    {
        refCollider.enabled = false;
    }

    /// <summary>
    /// 前述の移動演出終了後に、無効化したコライダーを有効にする
    /// </summary>
    private void OnCompleteExchangeDataListVisibleMove()
    {
        refCollider.enabled = true;
    }
}
