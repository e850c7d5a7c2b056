/*
 * Tracks enemy barriers: every active barrier group sits in one list that this component updates
 * each frame. CreateBarrier builds a BarrierCtrl, which holds one or two BarrierObject instances,
 * each tied to one enemy and registered with the collision manager. Each BarrierObject goes
 * through a start effect and a loop effect, then ends by a time-up or break effect, and it marks
 * itself ended only when that end effect despawns. Update removes groups whose barriers have all
 * ended, and LateUpdate moves the rest onto their owner. OnFinishScene destroys everything and
 * resets the shared numbering counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class DREnemyBarrierManager : MonoBehaviour
{
	public static DREnemyBarrierManager Inst { get; private set; }

	public List<BarrierCtrl> BarrierList { get; private set; }

	public List<BarrierObject> PlayerDamageSkillTargetList { get; set; }

	void Awake()
	{
		// Only the first instance becomes Inst and creates the lists; any later instance returns
		// before touching them.
		if(Inst != null){ return; }
		Inst = this;

		this.BarrierList = new List<BarrierCtrl>(1);
		this.PlayerDamageSkillTargetList = new List<BarrierObject>(1);
	}

	void Update()
	{
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			// A group is removed only when every barrier in it has ended, which happens after its
			// end effect despawns, not at the moment it is broken.
			if(this.BarrierList[i].IsEnd == false){ continue; }
			// The index is decremented so that the element shifted into slot i is checked on the
			// next pass.
			this.BarrierList.RemoveAt(i--);
		}
	}

	void LateUpdate()
	{
		// Runs in LateUpdate so each barrier follows the position its enemy reached during this
		// frame's Update calls.
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			this.BarrierList[i].SetPosition();
		}
	}

	void OnFinishScene()
	{
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			if(this.BarrierList[i] == null){ continue; }
			this.BarrierList[i].Destroy();
			this.BarrierList[i] = null;
		}
		
		this.BarrierList.Clear();
		this.PlayerDamageSkillTargetList.Clear();

		// Restarts the per-barrier numbers at their base value, so the next scene numbers its
		// barriers from the same start.
		BarrierObject.ResetBarrierMyNumber();
	}

	public void CreateBarrier(DREnemyCtrlBase user, float radius, float baseTime, int baseHp, int defense, DRData.EBarrierPositionType type,
	                          bool isInvincible, bool isInfinity, float size, float posx, float posz, DRData.DRDataActiveSkillEnemy useSkill)
	{
		if(user == null){ return; }

		// バリア複数設置不可
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			// Only one group per enemy is kept: the first group found for this user is ended. It
			// stays in the list until its end effect finishes and Update removes it.
			if(this.BarrierList[i].UserMyNumber != user.MyNumber){ continue; }
			this.BarrierList[i].UseEnd();
			break;
		}

		BarrierCtrl barrier = new BarrierCtrl(user, radius, baseTime, baseHp, defense, type, isInvincible, isInfinity, size, posx, posz, useSkill);
		this.BarrierList.Add(barrier);
	}

	public void UpdateBarierTime()
	{
		if(this.BarrierList.Count == 0){ return; }

		// Barrier lifetimes count down on the enemy-unit clock, so they pause or slow with that
		// time group.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];

		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			if(this.BarrierList[i] == null){ continue; }
			this.BarrierList[i].SubTime(deltaTime);
		}
	}

	public BarrierObject NowNearestBarrier(Transform ObjTransform)
	{
		if(this.BarrierList.Count == 0){ return null; }
		if(DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active){ return null; }
		if(ObjTransform == null){ return null; }

		// The loop compares the square of the squared distance (a fourth power) against this
		// limit, so only barriers closer than 10 units on the ground plane qualify. For example, a
		// distance of 5 gives 25, then 625, which passes; a distance of 10 gives exactly 10000 and
		// is rejected.
		float distanceSqr = 10000f;
		int targetCtrlCnt = -1;
		int targetBarrierCnt = -1;
		Vector3 hMyShotHitPos = ObjTransform.localPosition;
		// Height is zeroed on both points, so the search uses only the x/z distance.
		hMyShotHitPos.y = 0f;

		for(int i = 0 ; i < BarrierList.Count ; i++)
		{
			if(BarrierList[i] == null || BarrierList[i].IsEnd){ continue; }
			for(int j = 0 ; j < BarrierList[i].Count ; j++)
			{
				if(BarrierList[i].Barrier[j].IsActive == false){ continue; }
				Vector3 pos =  BarrierList[i].Barrier[j].LocalPosition;
				pos.y = 0f;
				float dis = Vector3.SqrMagnitude(pos - hMyShotHitPos);
				dis *= dis;

				if(dis < distanceSqr)
				{
					distanceSqr = dis;
					targetCtrlCnt = i;
					targetBarrierCnt = j;
				}
			}
		}

		// Returns null when no active barrier fell inside the limit.
		return (targetCtrlCnt >= 0) ? ((targetBarrierCnt >= 0) ? BarrierList[targetCtrlCnt].Barrier[targetBarrierCnt] : null) : null;
	}

	public void AllReset()
	{
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			if(this.BarrierList[i] == null){ continue; }
			// Starts the end effect of every group. The groups leave the list later, through
			// Update.
			this.BarrierList[i].UseEnd();
		}
	}

	public bool HasBarrier(DREnemyCtrlBase user)
	{
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			// Ended or broken groups are skipped, so an enemy whose barrier is still playing its
			// end effect counts as having none.
			if(this.BarrierList[i].IsActive == false){ continue; }
			if(this.BarrierList[i].UserMyNumber == user.MyNumber)
			{
				return true;
			}
		}

		return false;
	}

	public void BarrierBreak(DREnemyCtrlBase user, int dropCount)
	{
		for(int i = 0 ; i < this.BarrierList.Count ; i++)
		{
			if(this.BarrierList[i].IsActive == false){ continue; }
			// Unlike CreateBarrier, this does not stop at the first match: every active group of
			// this user is broken.
			if(this.BarrierList[i].UserMyNumber == user.MyNumber)
			{
				this.BarrierList[i].Break(dropCount);
			}
		}
	}

	//-------------------------------------------
	/// <summary>
	/// バリアの単体情報
	/// </summary>
	//-------------------------------------------
	public class BarrierObject
	{
		/// <summary>
		/// Shared counter for MyNumber. It is taken and incremented once per constructed barrier,
		/// and reset by ResetBarrierMyNumber.
		/// </summary>
		private static int BarrierMyNumber = 2000;
        public DRRecycleEffect MainEffect { get; private set; }
        public GameObject HpGaugeObj { get; private set; }
        public DREnemyHpSlider HpGauge { get; private set; }
		public DREnemyCtrlBase User { get; private set; }
		public float EffectSize { get; private set; }
		public float Radius { get; private set; }
		public float BaseTime { get; private set; }
		public float RemainTime { get; private set; }
		public int BaseHp { get; private set; }
		public int RemainHp { get; private set; }
		public int Defense{ get; private set; }
		public bool IsInvincible { get; private set; }
		public bool IsInfinity { get; private set; }
		public bool IsEnd { get; private set; }
		public bool IsCollision { get; private set; }
		public int[] PlaceID { get; private set; }
		
		public Vector3 LocalPosition { get; private set; }
		public Vector3 LastPosition { get; private set; }
		public int MyNumber { get; private set; }
		public int MyInstanceID { get; private set; }
		public bool IsSuperBarrier { get; private set; }
		public DRCollisionManager.EnemyBarrierCollisionCtrl CollisionCtrl { get; private set; }

		private Quaternion LastRotation = Quaternion.identity;
		private DRRecycleEffect StartEffect;
		private GameObject BaseObject;
		private Transform BaseObjTrans;
		private DRData.DRDataActiveSkillEnemy UseSkill;
		private Vector3 AddHpGaugePos = Vector3.zero;

		private enum CreateEffectType
		{
			Start,
			Loop,
			TimeUp,
			Break,
		}
		
		/// <summary>
		/// Builds one barrier on its user and starts its start and loop effects at once. A TypeC
		/// barrier becomes a super barrier that has its own collision controller and makes the user
		/// invincible while it has collision.
		/// </summary>
		public BarrierObject(DREnemyCtrlBase user, float radius, float baseTime, int baseHp, int defense,
		                     bool isInvincible, bool isInfinity, bool isVisibledHp, float size, DRData.EBarrierPositionType type, DRData.DRDataActiveSkillEnemy useSkill)
		{
			User = user;
			float baseT = baseTime;
			Radius = radius;
			this.RemainTime = baseT;
			this.BaseTime = baseT;
			this.BaseHp = this.RemainHp = baseHp;
			this.Defense = defense;

			if(type == DRData.EBarrierPositionType.TypeC)
			{
				this.IsSuperBarrier = true;
				CollisionCtrl = new DRCollisionManager.EnemyBarrierCollisionCtrl();
			}
			else
			{
				this.IsSuperBarrier = false;
			}
			this.IsInvincible = isInvincible;
			this.IsInfinity = isInfinity;
			EffectSize = size;
			// The HP gauge is pushed down in proportion to the effect size; a size of 1.5 gives an
			// offset of -30 on y.
			AddHpGaugePos = new Vector3(0f, EffectSize * (-20f), 0f);
			if(isVisibledHp == true)
			{
                HpGaugeObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefHPSlider, DREnemyManager.Inst.RefHPSliderParentTrans);
                HpGauge = HpGaugeObj.GetComponent<DREnemyHpSlider>();

				// Gauge width scales with the effect size; a size of 1.5 gives a gauge of 120 by
				// 16.
				HpGauge.SettingSlider(null, new Vector2(80 * EffectSize, 16));

				DRUtility.ChangeSlicedSpriteName(HpGaugeObj.transform, DRData.EElement.None);
			}

			CreateEffect(CreateEffectType.Start);
			CreateEffect(CreateEffectType.Loop);

			BaseObject = new GameObject("BarrierBase");
			BaseObjTrans = BaseObject.transform;
			// The empty base object is parented to the user and serves as TargetObject.
			// SetPosition moves it to the barrier's world position.
			BaseObjTrans.parent = User.MyTransform;

			this.MyInstanceID = BaseObject.GetInstanceID();
			this.MyNumber = BarrierMyNumber++;

			this.UseSkill = useSkill;
		}

		/// <summary>
		/// Start and Loop create the running effects. TimeUp and Break both replace the loop effect
		/// with a one-shot end effect. When that end effect despawns it calls Despawn, which sets
		/// IsEnd.
		/// </summary>
		private void CreateEffect(CreateEffectType type, bool isDamageSkill = false)
		{
			switch(type)
			{
			case CreateEffectType.Start:
				{
					if(this.IsSuperBarrier == true)
					{ this.StartEffect = DRObjectRecycleManager.Inst.GetShotFieldEffect(0); this.StartEffect.EffectColor = DRConstant.EnemySpBarrierColor; }
					else
					{ this.StartEffect = DRObjectRecycleManager.Inst.GetEnemyBarrierEffect((int)type); }
					this.StartEffect.OnDespawnedDelegate = StartEffectDespawn;
					SetupEffect(this.StartEffect);
					// Collision is turned on with the start effect. IsActive depends on this flag.
					this.IsCollision = true;
					if(IsSuperBarrier == true)
					{
						SetUserInvincible(true);
					}
					break;
				}
			case CreateEffectType.Loop:
				{
					if(this.IsSuperBarrier == true)
					{ this.MainEffect = DRObjectRecycleManager.Inst.GetShotFieldEffect(1); this.MainEffect.EffectColor = DRConstant.EnemySpBarrierColor; }
					else
					{ this.MainEffect = DRObjectRecycleManager.Inst.GetEnemyBarrierEffect((int)type); }
					SetupEffect(this.MainEffect);
					break;
				}

			// エフェクト消去
			case CreateEffectType.TimeUp:
			case CreateEffectType.Break:
				{
					// The loop effect is released first, and MainEffect is then reused for the end
					// effect.
					EffectDespawn();

					if(IsSuperBarrier == true)
					{ this.MainEffect = DRObjectRecycleManager.Inst.GetShotFieldEffect(2); this.MainEffect.EffectColor = DRConstant.EnemySpBarrierColor; }
					else
					{ this.MainEffect = DRObjectRecycleManager.Inst.GetEnemyBarrierEffect((int)type); }
					this.MainEffect.OnDespawnedDelegate = Despawn;
					SetupEffect(MainEffect);
					// The end effect is moved off the enemy's transform so it keeps playing in
					// place if the enemy moves or is removed.
					MainEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;

					// 破壊時
					if(type == CreateEffectType.Break)
					{
						SysGame.Sound.PlaySE("SE_Btl_Enm_Break_Barrier", User.RefModelObject);

						if(isDamageSkill == true)
						{
							// A break caused by a damage skill runs its effect on the player-unit
							// clock instead of the enemy clock.
							MainEffect.TimeGroup = DRTime.Group.PlayerUnit;
						}

						if(IsSuperBarrier == true)
						{
							Transform t = MainEffect.MyTransform; 
							DRRecycleEffect eff = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakEffect); 
							eff.Setup(DRTime.Group.EnemyUnit, DRBattleUtility.Inst.RefShotHitParentTrans, t.position, t.rotation);
							eff.Play();
							if(isDamageSkill == true)
							{
								eff.TimeGroup = DRTime.Group.PlayerUnit;
							}
						}
					}

					DestroyHpGauge();
					DestroyTargetObject();

					// Clearing IsCollision makes IsActive false, so later UseEnd, SubTime or
					// TakeDamage calls on this barrier do nothing. The super barrier's
					// invincibility on the user is released only once.
					if(IsCollision == true)
					{
						this.IsCollision = false;
						if(IsSuperBarrier == true)
						{
							SetUserInvincible(false);
						}
					}

	                break;
				}
			}
		}

		private void SetUserInvincible(bool isInvincible)
		{
			if(User != null)
			{
				User.IsInvincibleByBarrier = isInvincible;
			}
		}

		// エフェクト割当
		private void SetupEffect(DRRecycleEffect eff)
		{
			// When the user is gone or dying, the effect is placed at the last recorded position
			// and rotation under the shot effect parent instead of on the enemy.
			if(User == null || this.User.IsDying == true)
			{
				eff.Setup(DRTime.Group.EnemyUnit, DRBattleUtility.Inst.RefShotEffectTrans, LastPosition, LastRotation);
			}
			else
			{
				eff.Setup(DRTime.Group.EnemyUnit, User.MyTransform, User.MyTransform.position, GetEnemyRotation(IsSuperBarrier));
			}
			eff.SetParticleStartSize(EffectSize);
			eff.Play();
		}

		/// <summary>
		/// With isOriginal the model's rotation is copied as is. Otherwise pitch is negated and yaw
		/// turned half a turn; for example (10, 30, 0) becomes (-10, -150, 0). Super barriers use
		/// the unchanged rotation.
		/// </summary>
		private Quaternion GetEnemyRotation(bool isOriginal = false)
		{
			Vector3 rot = this.User.ModelTrans.rotation.eulerAngles;
			Quaternion q = Quaternion.identity;
			if(isOriginal == true)
			{
				q.eulerAngles = new Vector3(rot.x, rot.y, rot.z);
			}
			else
			{
                q.eulerAngles = new Vector3(-rot.x, rot.y - 180, rot.z);
			}
			return q;
		}

		private void ShowHpGauge(bool isShow, bool isAlwaisDisp = false)
		{
            if ((IsActive == false) || (HpGaugeObj == null)) { return; }
			if(isShow == true)
			{
				if(HpGaugeObj.activeSelf == false)
				{
                    HpGaugeObj.SetActive(true);
				}
			}
			else
			{
				if(HpGaugeObj.activeSelf == true)
				{
                    HpGaugeObj.SetActive(false);
				}
			}
			// An invincible barrier always shows a full gauge; otherwise the fill is remaining
			// over base HP, so 30 of 120 gives 0.25.
			HpGauge.RefreshHpSlider(IsInvincible ? 1f : ((float)RemainHp / (float)BaseHp));
			HpGauge.AlwaysDisp = isAlwaisDisp;
		}

		private void StartEffectDespawn()
		{
            if ((this.StartEffect != null) && (this.StartEffect.Effect != null))
            {
                // The despawn callback is cleared before the effect is returned, so this barrier's
                // handler is detached from the pooled effect.
                this.StartEffect.OnDespawnedDelegate = null;
                this.StartEffect.Despawn();
                this.StartEffect = null;
            }
		}
		
		private void EffectDespawn()
		{
            if ((this.MainEffect != null) && (this.MainEffect.Effect != null))
            {
                this.MainEffect.OnDespawnedDelegate = null;
                this.MainEffect.Despawn();
                this.MainEffect = null;
            }
		}

		private void DestroyHpGauge()
		{
            if (HpGaugeObj != null)
            {
                UnityEngine.Object.Destroy(HpGaugeObj);
                HpGaugeObj = null;
                HpGauge = null;
            }
		}

		private void DestroyTargetObject()
		{
			if(BaseObject != null)
			{
				this.BaseObjTrans = null;
				UnityEngine.Object.Destroy(BaseObject);
				BaseObject = null;
			}
		}

		// ダメージ計算処理
		public void TakeDamage(DRPlayerShotBase playerShot, DRData.DRDataShot shot, int damage, bool isCleanHit, bool isDamageAmplifyEnable, bool isDamageSkill = false, bool isBattleItemSkill = false)
		{
			if(this.IsActive == false){ return; }
			
			if(this.IsInvincible == true)
			{
				damage = 0;
				SysGame.Sound.PlaySE("SE_Btl_Enm_Invalidate_Shot", MainEffect.Effect);
			}
			else
			{
				SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", MainEffect.Effect);
			}

			this.RemainHp -= damage;
			if(RemainHp < 0)
			{
				RemainHp = 0;
			}

			bool tIsCleanHit = isCleanHit || isDamageAmplifyEnable;
			// A super barrier hit by a shot with the barrier damage ratio enabled always uses the
			// clean-hit display size and outline.
			if(this.IsSuperBarrier == true && shot != null && shot.IsEnabledBarrierDamageRatio == true)
			{
				tIsCleanHit = true;
			}

			// ダメージ表示
			DRRecycleEnemyDamage reObj = DRObjectRecycleManager.Inst.GetEnemyDamageObject(DRObjectRecycleManager.EnemyDamageID.Normal);
			reObj.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
			reObj.MyTransform.localScale = tIsCleanHit ? DRConstant.CleanHitDamageObjectSize : Vector3.one;
			reObj.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, LastPosition );

			Color hOutLineColor = tIsCleanHit ? DRConstant.CleanHitOutLineNormalColor : Color.black;
			reObj.Play(damage, hOutLineColor);

			// ヒットコンボゲージ維持時間の更新
			DRHitComboManager.Inst.ResetGaugeStayTime();

			ShowHpGauge(true);

			// Zero-damage hits, including every hit on an invincible barrier, stop here and can
			// never break it.
			if(damage == 0){ return; }
			
			if(this.RemainHp <= 0)
			{
				// ヒットコンボ
				if(playerShot != null)
				{
					DRHitComboUtility.CountUpHitCombo(1);

					DRHitComboUtility.SetComboBonus(playerShot, null, DRData.EElement.None, false);
				}

				// エフェクトと時間消去
				CreateEffect(CreateEffectType.Break, isDamageSkill);
				if(User != null)
				{
					// スキルアイテムドロップ
					if(playerShot != null)
					{
						User.DropSkillItem(playerShot, playerShot.Ctrl, isBattleItemSkill, !isBattleItemSkill, UseSkill);
					}
					else
					{
						User.DropSkillItem(null, null, isBattleItemSkill, !isBattleItemSkill, UseSkill);
					}
				}
			}
		}

		/// <summary>
		/// 経過時間を減らしエフェクト消去
		/// </summary>
		public void SubTime(float time)
		{
			// Infinite barriers never time out. Once the time-up effect has started, the barrier
			// is no longer active, so later calls return here.
			if((IsActive == false) || (IsInfinity == true)){ return; }

			this.RemainTime -= time;
			if(RemainTime <= 0)
			{
				CreateEffect(CreateEffectType.TimeUp);
			}
		}

		public void SetPosition(Vector3 pos)
		{
			// A barrier whose user has died or vanished is broken here without any item drops.
			if(this.User == null || this.User.IsDying == true)
			{
				if(this.IsCollision == true)
				{
					CreateEffect(CreateEffectType.Break);
				}
			}
			else if(this.MainEffect != null && this.MainEffect.Effect != null)
			{
                // Offset pos is added to both world and local positions. LocalPosition feeds the
                // nearest-barrier search, CollisionPosition and SetPlaceID.
                LastPosition = User.MyTransform.position + pos;
				LastRotation = GetEnemyRotation(IsSuperBarrier);
				LocalPosition = User.MyTransform.localPosition + pos;

				this.MainEffect.MyTransform.position = LastPosition;
				this.MainEffect.MyTransform.rotation = LastRotation;
                if (HpGauge != null)
                {
                    HpGauge.RepositioningBarrierSlider(LastPosition);
                    // The gauge is first placed at the barrier, then shifted by the size-based
                    // downward offset.
                    HpGauge.transform.localPosition = HpGauge.transform.localPosition + AddHpGaugePos;
                }
				if(StartEffect != null && StartEffect.Effect != null)
				{
					StartEffect.MyTransform.position = LastPosition;
					StartEffect.MyTransform.rotation = LastRotation;
				}

				if(this.BaseObjTrans != null)
				{
					this.BaseObjTrans.position = LastPosition;
				}
			}
		}

		public void SetPlaceID()
		{
			// Uses LocalPosition, so it gives current results only after SetPosition has run for
			// this frame.
			PlaceID = DRUtility.GetPlaceID(LocalPosition, this.Radius);
		}

		public void WaitStarted()
		{
			ShowHpGauge(true, true);
		}

		public void ActiveStarted()
		{
			ShowHpGauge(false, false);
		}

		/// <summary>
		/// Ends the barrier without the HP-based drop in TakeDamage and then drops dropCount items
		/// itself. Inactive barriers drop nothing.
		/// </summary>
		public void Break(int dropCount)
		{
			if(this.IsActive == false){ return; }
			this.UseEnd();
			if(this.User != null)
			{
				for(int i = 0 ; i < dropCount ; i++)
				{
					this.User.DropSkillItem(null, null, false, false, UseSkill);
				}
			}
		}

		public void UseEnd()
		{
			if(this.IsActive == false){ return; }
			CreateEffect(CreateEffectType.Break);
		}

		private void Despawn()
		{
			StartEffectDespawn();
		    EffectDespawn();
			IsEnd = true;
		}

		/// <summary>
		/// Tears the barrier down at once, with no end effect. The effects are released, IsEnd is
		/// set, and the gauge and base object are destroyed.
		/// </summary>
		public void Destroy()
		{
			Despawn();
			DestroyHpGauge();
			DestroyTargetObject();
		}
		
		public bool IsActive
		{
			get
			{
				// A barrier counts as active only while its user is alive, its loop effect exists
				// and collision is still on.
				if(User == null || this.User.IsDying == true || MainEffect == null || MainEffect.Effect == null || this.IsCollision == false)
				{
					return false;
				}
				return true;
			}
		}
		public Vector3 CollisionPosition
		{
			get
			{
				if(MainEffect != null && MainEffect.Effect != null)
				{
					return LocalPosition;
				}
				// Once the main effect is gone, a fixed fallback position is returned instead of
				// the barrier's position.
				return new Vector3(100f, 0f);
			}
		}
		public GameObject TargetObject { get { return this.BaseObject; } }

		public static void ResetBarrierMyNumber(){ BarrierMyNumber = 2000; }
	}

	public class BarrierCtrl
	{
		public BarrierObject[] Barrier{ get; private set; }
		public DRData.EBarrierPositionType Type{ get; private set; }
		public Vector3[] AddPosition{ get; private set; }
		public int Count{ get; private set; }
		public int UserMyNumber{ get; private set; }
		
		/// <summary>
		/// TypeB creates two barriers and all other types create one. TypeC shows an HP gauge only
		/// when it is not invincible.
		/// </summary>
		public BarrierCtrl(DREnemyCtrlBase user, float radius, float baseTime, int baseHp, int defense, DRData.EBarrierPositionType type,
		                   bool isInvincible, bool isInfinity, float size, float posx, float posz, DRData.DRDataActiveSkillEnemy useSkill)
		{
			this.Type = type;
			bool isVisibledHp = false;
			switch(Type)
			{
			case DRData.EBarrierPositionType.TypeA:	Count = 1; break;
			case DRData.EBarrierPositionType.TypeB:	Count = 2; break;
			case DRData.EBarrierPositionType.TypeC:	Count = 1; if(isInvincible == false){ isVisibledHp = true; } break;
			default: Count = 1; break;
			}
			AddPosition = new Vector3[Count];
			for(int i = 0 ; i < Count ; i++)
			{
				// The second barrier mirrors the first across x; posx 3 and posz 1 give offsets
				// (3, 0, 1) and (-3, 0, 1).
				AddPosition[i].x	= (i == 0) ? posx : -posx;
				AddPosition[i].y	= 0;
				AddPosition[i].z	= posz;
			}
			Barrier = new BarrierObject[Count];
			for(int i = 0 ; i < Count ; i++)
			{
				BarrierObject barrierObject = new BarrierObject(user, radius, baseTime, baseHp, defense, isInvincible, isInfinity, isVisibledHp, size, type, useSkill);
				Barrier[i] = barrierObject;
				// Each barrier is registered for collision as soon as it is created.
				DRCollisionManager.Inst.AddEnemyBarrier(barrierObject);
			}
			
			// Places the barriers before their first LateUpdate so their positions are valid at
			// once.
			SetPosition();

			UserMyNumber = user.MyNumber;
		}
		
		public bool IsEnd
		{
			get
			{
				// The group ends only when every barrier in it has ended.
				for(int i = 0 ; i < Count ; i++)
				{
					if(Barrier[i].IsEnd == false)
					{
						return false;
					}
				}
				return true;
			}
		}
		public bool IsActive
		{
			get
			{
				// The group is active while at least one of its barriers is active.
				for(int i = 0 ; i < Count ; i++)
				{
					if(Barrier[i].IsActive == true)
					{
						return true;
					}
				}
				return false;
			}
		}
		public void SetPosition()
		{
			for(int i = 0 ; i < Count ; i++)
			{
				Barrier[i].SetPosition(AddPosition[i]);
			}
		}
		public void SubTime(float deltaTime)
		{
			for(int i = 0 ; i < Count ; i++)
			{
				Barrier[i].SubTime(deltaTime);
			}
		}

		public void WaitStarted()
		{
			for(int i = 0 ; i < Count ; i++)
			{
				Barrier[i].WaitStarted();
			}
		}

		public void ActiveStarted()
		{
			for(int i = 0 ; i < Count ; i++)
			{
				Barrier[i].ActiveStarted();
			}
		}

		public void UseEnd()
		{
			for(int i = 0 ; i < Count ; i++)
			{
				Barrier[i].UseEnd();
			}
		}

		public void Break(int dropCount)
		{
			for(int i = 0 ; i < Count ; i++)
			{
				// Each barrier drops its own items, so a TypeB group broken with dropCount 3 makes
				// six drop calls.
				Barrier[i].Break(dropCount);
			}
		}

		public void Destroy()
		{
			for(int i = 0 ; i < Count ; i++)
			{
				Barrier[i].Destroy();
				Barrier[i] = null;
			}
		}
	}
}
