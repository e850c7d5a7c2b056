/*
 * Base class for equipment skills. The constructor stores the equipping unit, the skill data and a
 * friend flag, then builds the target list by filtering the given units through CheckTargetFlags.
 * Subclasses read SkillData and TargetUnitList to compute their effects. IsTarget and TargetCount
 * answer from that list, which only the constructor fills.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public abstract class DREquipmentSkillBase
{
  #region public

  public long SkillId
  {
    get { return SkillData.ID; }
  }

  public long[] DisableSkillIds
  {
    get { return SkillData.DisableSkillIds; }
  }

  /// <summary>
  /// 装備者のユニットかどうか
  /// </summary>
  /// <param name="unit"></param>
  /// <returns></returns>
  public bool IsEquipmentUnit(DRDataPlayerUnitInstance unit)
  {
    return this.EquipmentUnit == unit;
  }

  /// <summary>
  /// 対象ユニットかどうか.
  /// ターゲットユニットリストをチェックして返します.
  /// </summary>
  /// <param name="unit"></param>
  /// <returns></returns>
  public bool IsTarget(DRDataPlayerUnitInstance unit)
  {
    return TargetUnitList.Contains(unit);
  }

  /// <summary>
  /// ターゲットの数
  /// </summary>
  public int TargetCount
  {
    get
    {
      return TargetUnitList.Count;
    }
  }

  public bool IsFriendSkill { get; private set; }

  // コンストラクタ
  public DREquipmentSkillBase(
    DRDataPlayerUnitInstance  equipmentUnit,
    List<DRDataPlayerUnitInstance>  allUnits,
    DRDataEquipmentSkill    skillData,
    bool isFriend)
  {
    this.EquipmentUnit = equipmentUnit;
    this.SkillData = skillData;
    IsFriendSkill = isFriend;
    
    // EntryTargetUnits relies on IsEquipmentUnit and SkillData, so both fields must be assigned
    // before this call; otherwise the equipper would not match and every unit would be rejected.
    EntryTargetUnits(allUnits);
  }

  #endregion

  #region protected

    protected List<DRDataPlayerUnitInstance> TargetUnitList { get; private set; }

    protected DRDataEquipmentSkill SkillData { get; private set; }

    protected DRDataPlayerUnitInstance EquipmentUnit { get; private set; }

  #endregion  

  #region private

  // 各スキルのターゲットを登録する.
  private void EntryTargetUnits(List<DRDataPlayerUnitInstance> allUnits)
  {
    TargetUnitList = new List<DRDataPlayerUnitInstance>();

    foreach( var unit in allUnits )
    {
      // フラグが立っていないなら処理しない.
      if( !CheckTargetFlags(unit) )
      {
        continue;
      }

      // A unit listed twice in allUnits is added twice and counts twice in TargetCount.
      TargetUnitList.Add(unit);
    }
  }


  // 対象ユニットがターゲットに該当するかどうか.
  private bool CheckTargetFlags(DRDataPlayerUnitInstance target)
  {
    // 対象がいない場合
    if( SkillData == null || target == null )
    {
      return false;
    }

    // 装備者単体はチェックしない
    if( this.IsEquipmentUnit(target) )
    {
      // The equipper is always a target, whatever its class and element flags.
      return true;
    }

    if( DRUtility.IsOverTargetClassLength(target.Class, SkillData.TargetClassFlags.Length) )
    {
      return false;
    }

    // ユニットのフラグを調べる.
    var isClassTarget   = SkillData.TargetClassFlags[(int)target.Class - 1];
    var isElementTarget = SkillData.TargetElementFlags[(int)target.Element - 1];

    switch( SkillData.ConditionType )
    {
    case EConditionType.And:
      return (isClassTarget && isElementTarget);
    case EConditionType.Or:
      return (isClassTarget || isElementTarget);
    default:
      // Any other condition type targets no unit except the equipper.
      return false;
    }
  }
  
  #endregion
}
