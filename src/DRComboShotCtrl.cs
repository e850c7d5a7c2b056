/*
 * Fires one combo shot per Update call for the given player and shot data, then reports to an
 * optional callback. Each Fire spawns a muzzle effect, creates a shot object at the player's
 * position at the shared shot height, plays the sound and the shot animation, registers the shot
 * for collision and tells the hit-combo manager a shot went out. InitializeController must run
 * before Update, since Fire reads OwnerCtrl and ShotData.
 */
using UnityEngine;

public class DRComboShotCtrl : DRShotCtrl {

	// ショットが終了した時に実行する関数
	DRUtility.CallbackComboDelegate OnFinishedShotCallBack;

	// 発射するショットのデータ
	public DRData.DRDataShot ShotData { private set; get; }
	
	// 持ち主のコントローラー
	public DRPlayerCtrl OwnerCtrl { private set; get; }

	public DRComboShotCtrl() {}

	// 初期化
	public void InitializeController(DRPlayerCtrl playerCtrl, DRData.DRDataShot shotData,
	                                 DRUtility.CallbackComboDelegate onFinishedShotCallBack = null) {
		OwnerCtrl = playerCtrl;
		ShotData = shotData;

		OnFinishedShotCallBack = onFinishedShotCallBack;
	}

	public override void OnDisable() {
	
	}

	public override void Update() {
		// アップデートされる度に弾を発射
		Fire(); 

		// The callback runs after every Update, not only the last; with a null callback the
		// controller keeps firing on each Update without reporting.
		if (OnFinishedShotCallBack != null) {
			// 弾の発射が終了した時点でコールバック関数
			OnFinishedShotCallBack(this);
		}
	}

	public override void Fire() {
		// 銃口のフラッシュ (エフェクト)
		SpawnMuzzleFire();

		//ゲームオブジェクトを作る
		GameObject shotObject = new GameObject("Shot");
		shotObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		shotObject.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;

		//弾のスクリプトをつける
		DRPlayerComboShot shot = shotObject.AddComponent<DRPlayerComboShot>();

		shot.Init(OwnerCtrl, ShotData);

		//オブジェクトの初期座標。発射座標から動かないオブジェクトとする。
		Vector3 pos = OwnerCtrl.PlayerObjTrans.localPosition;
		// Only x and z follow the owner; y is the shared shot height.
		Vector3 localPosition = new Vector3(pos.x, DRConstant.BattleShotHeight, pos.z);
		shotObject.transform.localPosition = localPosition;
		
		//SE
		PlayShotSE(shotObject);

		// Animation
		OwnerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Shot, false);

		//当たり判定で使う母艦たちが弾を作った時にコリジョンマネージャーに入れる
		DRCollisionManager.Inst.AddPlayerShot(shot, shot.ShotData.Type);

		// ヒットした敵数の蓄積処理を開始する
		DRHitComboManager.Inst.Fired();
	}

	//SEを鳴らす
	void PlayShotSE(GameObject shotObj) {
		SysGame.Sound.PlaySE( "SE_Btl_ComboShot_Fire", shotObj );
	}

	//銃口のエフェクト表示
	void SpawnMuzzleFire()	{
		DRRecycleEffect effect
			= DRObjectRecycleManager.Inst.GetComboShotEffect(DRObjectRecycleManager.ComboShotEffectID.MuzzleFireEffect);
	
		effect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotEffectTrans, OwnerCtrl.MyTransform.position, OwnerCtrl.MyTransform.rotation);
		effect.MyTransform.localScale = Vector3.one;
		effect.Play(false);
	}
}
