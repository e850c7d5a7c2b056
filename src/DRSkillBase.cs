/*
 * Gives skill behaviours shared helpers for presenting a skill: spawning effect prefabs in a 2D or
 * 3D layer at a target's position, a delayed camera shake, resource paths and sound names built
 * from three-digit effect IDs, high-priority animations on the targets, and effect scales per unit
 * size. The camera shake works in two steps. StartCameraShake only records the type and delay in
 * private fields, and a subclass must then call UpdateCamaraShake every frame so the clip plays
 * once the delay has run out. PlaySkillTargetAnim reads TargetList, which subclasses must fill
 * before calling it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class DRSkillBase : MonoBehaviour
{
	#region --------- 変数への参照 ----------

	// エフェクト

		protected List<DRCharacterCtrlBase>	TargetList;

	// アニメーション

		protected Animation					Anim;

	// スキルの演出関連

		protected float						ActTime 					= 0f;
		protected float						WaitTime 					= 0f;

		protected int						State 						= 0;

		private GameObject					ShakeCamera 				= null;
		/// <summary>
		/// Pending shake state, written by StartCameraShake and consumed by UpdateCamaraShake.
		/// </summary>
		private CameraShakeType				ShakeType 					= CameraShakeType.M;
		private bool	 					IsCameraShake 				= false;
		private float	 					CameraShakeWaitTime 		= 0.0f;

	#endregion // about references

	#region --------- 列挙型 ----------

	protected enum DrawPlace
	{
		Draw2DDefault,
		Draw2DMiddle,
		Draw2DForeground,
		Draw3D,
		DrawUser3D
	}

	protected enum Side
	{
		None,
		Player,
		Enemy
	}

		/// <summary>
		/// Values start at 1, so the default value 0 has no name and UpdateCamaraShake plays it as
		/// S.
		/// </summary>
		protected enum CameraShakeType
		{
			S = 1,
			M,
			L,
			LL,
		}

	#endregion // enumeration

	#region --------- メソッド ----------

	protected void UpdateCamaraShake()
	{
		if( IsCameraShake == false ) { return; }

		// Counts the delay down by frame time; a 0.5 s delay at 60 fps takes about 30 calls, and
		// the shake fires on the first call where the remaining time is zero or below.
		if( 0.0f < CameraShakeWaitTime ) { CameraShakeWaitTime -= Time.deltaTime; return; }

		AnimationClip animation = null;

		switch( ShakeType )
		{
		case CameraShakeType.S: default: animation = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.S ); break;
		case CameraShakeType.M: animation = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.M ); break;
		case CameraShakeType.L: animation = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.L ); break;
		case CameraShakeType.LL:	animation = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.LL ); break;
		}

		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, animation );

		// Clearing the flag makes each StartCameraShake play its clip once.
		IsCameraShake = false;
	}



	/// <summary>
	/// Arms the shake; calling again before it fires overwrites the pending type and delay instead
	/// of queuing another shake.
	/// </summary>
	protected void StartCameraShake( CameraShakeType shakeType, float shakeTime, float waitTime = 0.0f )
	{
		ShakeType		= shakeType;
		CameraShakeWaitTime	= waitTime;
		IsCameraShake	= true;
	}


	protected GameObject Create(DrawPlace place, GameObject effect, Transform posTrans, Side side)
	{
		GameObject effectObj = null;

		// X rotation, applied only when side is not None: 40 degrees for Player, 360 minus
		// EnemyRotation's X angle for Enemy (an X angle of 30 gives 330), and 0 otherwise.
		float angleY	= (side == Side.Player) ? 40.0f : ((side == Side.Enemy) ? (360.0f - DRConstant.EnemyRotation.eulerAngles.x) : 0.0f);

		switch (place)
		{
		// The three 2D places differ only in parent; each converts the target's world position to
		// a screen position through the 3D camera and uses it as the local position under that
		// parent.
		case DrawPlace.Draw2DDefault:
			effectObj = DRUtility.Instantiate(effect, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
			effectObj.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				effectObj.transform.localRotation = Quaternion.Euler( angleY, 0.0f, 0.0f );
			}
			break;

		case DrawPlace.Draw2DMiddle:
			effectObj = DRUtility.Instantiate(effect, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
			effectObj.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				effectObj.transform.localRotation = Quaternion.Euler( angleY, 0.0f, 0.0f );
			}
			break;

		case DrawPlace.Draw2DForeground:
			effectObj = DRUtility.Instantiate(effect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);
			effectObj.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				effectObj.transform.localRotation = Quaternion.Euler( angleY, 0.0f, 0.0f );
			}
			break;

		// Parented under the shared skill parent but placed at the target's world position.
		case DrawPlace.Draw3D:
			effectObj = DRUtility.Instantiate(effect, DRPlayerManager.Inst.RefSkill3DParent.transform);
			effectObj.transform.position = posTrans.position;
			if (side != Side.None)
			{
				effectObj.transform.localRotation = Quaternion.Euler( angleY, 0.0f, 0.0f );
			}
			break;

		case DrawPlace.DrawUser3D:
			// Parents the effect to the target transform itself, so it moves with that transform
			// afterwards.
			effectObj = DRUtility.Instantiate(effect, posTrans);
			effectObj.transform.position = posTrans.position;
			if (side != Side.None)
			{
				effectObj.transform.localRotation = Quaternion.Euler( angleY, 0.0f, 0.0f );
			}
			break;
		}

		// Null when place matches no case.
		return effectObj;
	}



	protected void SetLayer(Transform parent, bool isStop)
	{
		// isStop true moves the whole hierarchy to the 3D foreground layer; false moves it back to
		// the default layer.
		int layer = (isStop) ? DRConstant.Layer3DForeground : DRConstant.LayerDefault;
		DRUtility.SetLayer(parent, layer);
	}



	protected string GetDamageEffectFilePath(int effectId)
	{
		string effID = effectId.ToString("D3");		// 先頭に'0'のある３桁の数字の文字列にする

		// Example: 213 becomes "213"; second digit 1 appends "_slash_xx" and first digit 2 appends
		// "_02", giving ".../eff_10_000_slash_xx_02". IDs below 100 are zero-padded, so 5 becomes
		// "005" and both defaults apply, giving "_slash_xx_04".
		string path = "Effect/10_damge/eff_10_000";

		// 物理 or 魔法
		switch (effID[1])
		{
		case '1':
		default:
			path += "_slash_xx";
			break;
		case '2':
			path += "_blow_xx";
			break;
		case '3':
			path += "_magic_xx";
			break;
		}

		// 大 or 中 or 小 or 極小
		switch (effID[0])
		{
		case '1':
			path += "_01";
			break;
		case '2':
			path += "_02";
			break;
		case '3':
			path += "_03";
			break;
		case '4':
		default:
			path += "_04";
			break;
		}

		return path;
	}



protected string GetAttributeEffectFilePath(int effectId)
	{
		string effID = effectId.ToString("D3");		// 先頭に'0'のある３桁の数字の文字列にする

		// The third digit picks the attribute suffix, and any other digit appends nothing. A first
		// digit of 4 or 5 ends the path in "4", anything else in "1"; 432 gives "..._add_wt_04"
		// and 131 gives "..._add_fr_01".
		string path = "Effect/10_damge/eff_10_000_add";

		switch (effID[2])
		{
		case '1': path += "_fr_0"; break;
		case '2': path += "_wt_0"; break;
		case '3': path += "_wd_0"; break;
		case '4': path += "_lt_0"; break;
		case '5': path += "_dk_0"; break;
		case '6': path += "_vd_0"; break;
		}

		switch (effID[0])
		{
		case '4': path += "4"; break;
		case '5': path += "4"; break;
		default: path += "1"; break;
		}

		return path;
	}




	// 指定したエフェクトIDを元に、ヒット時の威力と属性に応じたSE名を返します
	protected string GetSkillHitSE(int EffectID, GameObject Object = null)
	{
		// 道化師シリーズとテリオスシリーズをフラグで判別
		if (EffectID < 100)
		{
			// Only IDs 1, 7, 13, 14 and 15 map to a sound here; every other ID below 100 returns
			// an empty string.
			string SEPath		= string.Empty;

			// 道化師系の処理
			switch(EffectID)
			{
				case 1:  SEPath = "SE_Btl_Skill_Atk_Hit_Sword"; break;
				case 7:  SEPath = "SE_Btl_Skill_Atk_Hit_Blow"; break;
				case 13: SEPath = "SE_Btl_Skill_Atk_Hit_Fire"; break;
				case 14: SEPath = "SE_Btl_Skill_Atk_Hit_Blizzard"; break;
				case 15: SEPath = "SE_Btl_Skill_Atk_Hit_Wind"; break;
				default: break;
			}

			return SEPath;
		}
		else
		{
			// Only the first three characters are read, so 1234 is treated like 123.
			string effID		= EffectID.ToString("D3");		// 先頭に'0'のある３桁の数字の文字列にする
			string SEPath		= "SE_Btl_Skill_Atk_Hit";

		// 威力を判別
		switch (effID[0])
		{
			// Strength digits 1 to 3 append nothing, so the name depends only on the type and
			// attribute digits.
			case '1':	SEPath += string.Empty; break;	// 極小
			case '2':	SEPath += string.Empty; break;	// 小
			case '3':	SEPath += string.Empty; break; // 中
			default:	if (Debug.isDebugBuild) { Debug.LogWarning("[SND] Unknown Strength: EfId[0]=" + effID[0]); }	break;
		}

		// 種類を判別
		switch (effID[1])
		{
		case '1':	SEPath += "_Sword"; break;
		case '2':	SEPath += "_Blow";     break;
		case '3':	SEPath += string.Empty; break;
		default:	if (Debug.isDebugBuild) { Debug.LogWarning("[SND] Unknown Type: EfId[1]=" + effID[1]); }	break;
		}
		
		// 属性を判別
		if (effID[1] == '3')
		{
			// The attribute is appended only for type digit 3; 334 gives
			// "SE_Btl_Skill_Atk_Hit_Thunder", while 215 stops at "SE_Btl_Skill_Atk_Hit_Sword".
			switch (effID[2])
			{
			case '1':	SEPath += "_Fire";		break;
			case '2':	SEPath += "_Blizzard";		break;
			case '3':	SEPath += "_Wind";		break;
			case '4':	SEPath += "_Thunder";	break;
			case '5':	SEPath += "_Darkness";	break;
			case '6':	SEPath += "_None";		break;
			default:	if (Debug.isDebugBuild) { Debug.LogWarning("[SND] Unknown Attribute: EfId[2]=" + effID[2]); }	break;
			}
		}

			return SEPath;
		}
	}

	protected void PlaySkillTargetAnim( DRConstant.AnimType animType, bool isPlayer )
	{
		if( isPlayer == true )
		{
			// Player targets play regardless of HP; null entries are skipped on both sides.
			for( int i=0; i<TargetList.Count; i++ )
			{
				if( TargetList[i] == null ){ continue; }

				TargetList[ i ].AnimCtrl.PlayHighPriorityAnim( animType, true );
			}
		}
		else
		{
			for( int i=0; i<TargetList.Count; i++ )
			{
				if( TargetList[i] == null ){ continue; }

				// On the enemy side every non-null entry must be a DREnemyCtrlBase, or the cast
				// throws; enemies at 0 HP or below are skipped.
				DREnemyCtrlBase enemy = (DREnemyCtrlBase)TargetList[i];
				if( enemy.InstanceData.Hp <= 0 ){ continue; }

				enemy.AnimCtrl.PlayHighPriorityAnim( animType, true );
			}
		}
	}

	protected float GetEffectSize( DRData.EUnitSize size )
	{
		// S and any unlisted size give 0.75; M, L and LL give 1.0, 1.5 and 2.25, so each step from
		// M upward multiplies the scale by 1.5.
		switch( size )
		{
		case DRData.EUnitSize.S:
		default:
			return 0.75f;

		case DRData.EUnitSize.M:
			return 1.0f;

		case DRData.EUnitSize.L:
			return 1.5f;

		case DRData.EUnitSize.LL:
			return 2.25f;
		}
	}
	#endregion // method
}
