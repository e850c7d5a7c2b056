/*
 * Moves a player normal shot forward like its base class but lifts it along repeated half-sine
 * arches. moveOnArch adds up how far the shot has gone in z, wraps that every LengthOfArch and
 * sets y from the phase. Update stops early for range-expired shots and for 3D shots heading up or
 * down. Otherwise it applies delayed hits and moves at constant or rising speed, then checks range
 * and penetration count.
 */
using System;
using UnityEngine;

/// <summary>
/// プレイヤーの弧を描く通常弾。
/// 変数の役割（以下追加）
/// LengthOfArch = 弧の長さ（楕円の大きさの4倍、楕円の大きさは1m固定で始める）
/// MaxHeightOfArch = 弧の高さ
/// </summary>
public class DRPlayerArchShot : DRPlayerNormalShot
{
    /// <summary>
    /// Z travelled within the current arch, kept between 0 and LengthOfArch by moveOnArch.
    /// </summary>
    private float ZOfArch = 0.0f;
    private float LengthOfArch = 3.0f;
    private float MaxHeightOfArch = 3.0f;

	// =================================================================
	// ProtectedMethod
	// =================================================================

	/// <summary>更新処理／フレーム毎に１回呼ばれます.</summary>
	protected override void Update()
	{

		base.Update();//ここをスキップすると下位ｸﾗｽでは処理されないので重要

		//指定された射程を越えると死亡
		if (this.IsRangeDestroy)
		{
			this.DestroyShotRangeOver();
			return;
		}

        //３Dの弾じゃな場合は速度補正計算を呼ぶ。すべて呼ぶのは無駄なので
        //一度初めに判定
        //高さがない＝Ｚ方向にしか進んでいない
        if(this.GunData.Is3DShot){
            // 3D shots heading up or down skip all arch movement this frame.
            if(this._myTransform.forward.y != 0.0f){
                return;
            }
        }
        // Reached only when the heading is flat, so the flag is cleared and later frames skip the
        // 3D check.
        this.GunData.Is3DShot = false;

		//-------------------------
		// PLAYER_SH_INVALIDATE-1 ヒット遅延フレームを満たしていれば
		// ダメージ計算を開始.
		//-------------------------
		if (this.IsDelayCreate)
		{
			//-------------------------
			// 今回はディレイでもヒットさせてみる
			//-------------------------
			this.DelayHit(false);
		}

        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        // Ｚ座標記憶
        float oldZ = this._myTransform.localPosition.z;

        //-----------------------------
        // 移動
        //-----------------------------
        switch (this.ShotNormalData.SpeedType)
        {
        case DRData.EShotNormalSpeedType.Normal://通常
        {
            // 一定の速度で移動
            float curSpeed = this.CurSpeed.CurSpeed(deltaTime);
            // Constant mode moves at the speed curve's current value.
            this._myTransform.localPosition += this._myTransform.forward * curSpeed * deltaTime;
	        break;
        }

        // Acceleration mode uses ShotNormalData.Speed as a per-second increase, e.g. 10 with a 0.1
        // s frame adds 1 to Speed before moving.
        case DRData.EShotNormalSpeedType.Acceleration://加速状態
        {
            // 毎秒の加速から移動速度を決め
            this.Speed += this.ShotNormalData.Speed * deltaTime;

            // さらにその速度で移動
            this._myTransform.localPosition += this._myTransform.forward * this.Speed * deltaTime;
            break;
        }
        }

        // Arch height is applied after the forward move so it reflects this frame's z change.
        this.moveOnArch(oldZ);

		//----------------------------------
		//プレハブ演出
		//----------------------------------
		if(this.Avatar != null){
			this.Avatar.transform.localPosition = this._myTransform.localPosition;
		}

        //移動後、指定の射程分移動していたら移動を停止し、射程破棄を
        if(this.ShotNormalData.Range > 0.0f)
        {
            //開始位置と現在位置の差
            var diff = ((this._myTransform.localPosition.x - this.StartShotPos.x) * (this._myTransform.localPosition.x - this.StartShotPos.x)) +
                ((this._myTransform.localPosition.z - this.StartShotPos.z) * (this._myTransform.localPosition.z - this.StartShotPos.z));

            //発射した位置と現在の位置が設定射程を超えていたら
            if(diff > this.ShotRangeMax)
            {
                // The range check compares the squared x/z distance from the start with
                // ShotRangeMax. Once exceeded, the shot snaps to EndShotPos and is removed at the
                // top of the next Update.
                this._myTransform.localPosition = this.EndShotPos;
                this.IsRangeDestroy = true;
            }
        }

		if (this.IsInterFrameHit)
		{
			this.PenetratingCount += 1;
			this.IsInterFrameHit = false;
		}
		// A MaxPenetratingCount of 0 means no limit; with 2 the shot is destroyed on its third
		// hit.
		if (this.MaxPenetratingCount > 0 && this.PenetratingCount > this.MaxPenetratingCount)
		{
            this.IsCollision = false;
            Destroy(this.gameObject);// 破棄
		}
	}

    /// <summary>
    /// oldZの曖昧さのためapiを変更、弾移動を終了時に使用
    /// 今回移動した分を更新し、弧移動に使用
    /// 1Kmへっても弧１つ分とする
    /// </summary>
    void moveOnArch(float oldZ)
    {
        //移動した距離を管理
        this.ZOfArch += this._myTransform.localPosition.z - oldZ;

        //移動した距離が弧の長さ以上になったら
        if(this.LengthOfArch < this.ZOfArch)
        {
            // Removes whole arch lengths, e.g. 3.4 with a length of 3 becomes 0.4, and shakes the
            // camera once per wrap.
            this.ZOfArch -= ((int)(this.ZOfArch / LengthOfArch) * LengthOfArch);//一周減らす

            this.ShakeCamera();//rez迄で弧を移動した場合、カメラシェイク
        }

        // Height is sin(phase * pi) * MaxHeightOfArch: 0 at each end of an arch and 3 at z 1.5
        // with the defaults.
        float newY = (float)System.Math.Sin(this.ZOfArch / this.LengthOfArch * System.Math.PI) * this.MaxHeightOfArch;
        // Sets y absolutely by adding the difference, leaving x and z unchanged.
        this._myTransform.localPosition += new Vector3(0, newY - this._myTransform.localPosition.y, 0);
    }
}
