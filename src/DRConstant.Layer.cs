/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // バトルの表示物ごとのレイヤー（DispLayer の値）
    public static class Layer
    {
        /// <summary>
        /// Each constant is a DispLayer member cast to int, so renumbering or reordering that enum
        /// changes these layer numbers too.
        /// </summary>
        public const int EnemyAttackNormalEffectOnBoss  = (int)DispLayer.Layer3DMiddle;     // 敵の通常攻撃エフェクト(ボス上)
        public const int EnemyUI                        = (int)DispLayer.Layer2DDefaut;     // 敵のUI(HPゲージ等)
        public const int EnemyUIOn2DMiddle              = (int)DispLayer.Layer2DMiddle;     // 敵のUI(2D中景の上)
    }
}
