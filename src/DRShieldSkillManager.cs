/*
 * Keeps the shield icons of the battle: one per enemy in a list, one per element in six player
 * slots, and a third list of icons that are playing their disappearance. Callers start a shield
 * with a Create method and advance time with UpdateEnemyShieldTime and UpdatePlayerShieldTime.
 * When a shield expires or is replaced, its icon starts the Out animation and moves to the end
 * list, and LateUpdate polls that list and despawns icons whose animation has finished. Shield
 * values go to the enemy or to DRPlayerManager through SetShield, and a ratio of -1 is sent when a
 * shield ends. Player icons are laid out by the player manager's position manager, keyed by their
 * x, and the Get and Resume methods save and restore the player's shields.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRShieldSkillManager : MonoBehaviour {
    #region *** variable ***
    private const float PlayerIconSlideValue = 40f;
    #endregion

    #region *** class ***
    /// <summary>
    /// Ties one shield's element, duration and ratio to a pooled icon whose fill shows the share of
    /// time left.
    /// </summary>
    private class DRShieldIconCtrl {
        public DRRecycleShieldIcon Icon { get; private set; }
        public DRData.EElement Attribute { get; private set; }
        public float BaseTime { get; private set; }
        public float RemainTime { get; private set; }
        public float ReduceRatio { get; private set; }
        
        /// <summary>
        /// IsNextUpdate makes the icon go to the update fade after its entry animation. Any element
        /// without its own case uses the Fire sprite.
        /// </summary>
        public DRShieldIconCtrl(DRData.EElement ele, float time, float ratio) {
            this.Attribute = ele;
            this.BaseTime = this.RemainTime = time;
            this.ReduceRatio = ratio;
            this.Icon = DRObjectRecycleManager.Inst.GetShieldIconObject();
            this.Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
            this.Icon.Anim.IsNextUpdate = true;
            this.Icon.Anim.IsInPositionEnable = false;
            this.Icon.MainSprite.fillAmount = 1f;
            this.Icon.Start();
            switch (ele) {
            default:
            case DRData.EElement.Fire:
                this.Icon.SetSpriteName("Battle_Icon_Shield_Fire");
                break;
            case DRData.EElement.Water:
                this.Icon.SetSpriteName("Battle_Icon_Shield_Water");
                break;
            case DRData.EElement.Wood:
                this.Icon.SetSpriteName("Battle_Icon_Shield_Leaf");
                break;
            case DRData.EElement.Light:
                this.Icon.SetSpriteName("Battle_Icon_Shield_Light");
                break;
            case DRData.EElement.Dark:
                this.Icon.SetSpriteName("Battle_Icon_Shield_Dark");
                break;
            case DRData.EElement.None:
                this.Icon.SetSpriteName("Battle_Icon_Shield_Non");
                break;
            }
        }

        public void SetIconPosition(Vector3 pos) {
            if(this.Icon == null) {
                return;
            }
            this.Icon.MyTransform.localPosition = pos;
        }

        public bool EndCheck() {
            // Copies the main sprite's alpha onto the sub sprite so that both fade out together.
            Color col = this.Icon.SubSprite.color;
            col.a = this.Icon.MainSprite.color.a;
            this.Icon.SubSprite.color = col;

            bool isEnd = this.Icon.Anim.IsEnd;
            // Once the icon is despawned it is cleared here, and methods that check Icon for null
            // then do nothing.
            if (isEnd) {
                this.Icon.Despawn();
                this.Icon = null;
            }
            return isEnd;
        }

        public void SetLayer(UIPanel outPanel, UIPanel inPanel) {
        }

        /// <summary>
        /// Example: with BaseTime 10 and RemainTime 4, fill is 0.4. A time of zero or below gives
        /// fill 0 and starts Out, which also avoids dividing by a BaseTime of 0. It keeps returning
        /// true after expiry, so callers take the entry out of their active collection on the first
        /// true.
        /// </summary>
        public virtual bool SubTime(float sub) {
            if (this.Icon == null) {
                return false;
            }

            this.RemainTime -= sub;
            this.Icon.MainSprite.fillAmount = (this.RemainTime > 0) ? this.RemainTime / this.BaseTime : 0f;
            bool isEnd = (this.RemainTime <= 0);
            if (isEnd) {
                this.Destroy();
            }
            return isEnd;
        }

        /// <summary>
        /// An expired shield gets no hit effect, because its icon is already in, or about to enter,
        /// Out.
        /// </summary>
        public void UseShield() {
            if (this.Icon == null) {
                return;
            }
            if(this.RemainTime <= 0) {
                return;
            }

            this.Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
        }

        /// <summary>
        /// Starts only the disappearance. The icon is despawned later by EndCheck, once it is in
        /// the end list.
        /// </summary>
        public void Destroy() {
            this.Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
        }

        /// <summary>
        /// SubTime(0) redraws the fill without using up time; a remainTime of zero or below ends
        /// the shield at once.
        /// </summary>
        public void ResumeRemainTime(float remainTime) {
            this.RemainTime = remainTime;
            this.SubTime(0);
        }
    }
    
    private class DREnemyShieldIconCtrl : DRShieldIconCtrl {
        /// <summary>
        /// Puts the icon 22 units below the enemy's screen point.
        /// </summary>
        private static Vector3 AddY = new Vector3(0, -22f, 0);
        public DREnemyCtrlBase User { get; private set; }

        public DREnemyShieldIconCtrl(DREnemyCtrlBase user, DRData.EElement ele, float time, float ratio) : base(ele, time, ratio) {
            this.User = user;
            this.User.SetShield(ele, ratio);
            Vector3 anchor = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this.User.MyTransform.position);
            // From and to are the same point, so an entry slide, if played, would not move the
            // icon.
            this.Icon.Anim.SetInPosition(anchor, anchor);
        }

        public void SetIconPosition() {
            // A dying enemy's icon stays where it was last placed.
            if (this.User == null || this.User.IsDying) {
                return;
            }
            Vector3 pos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this.User.MyTransform.position) + DREnemyShieldIconCtrl.AddY;
            this.SetIconPosition(pos);
        }

        override public bool SubTime(float deltaTime) {
            bool isEnd = base.SubTime(deltaTime);
            if (isEnd) {
                // Clears the enemy's shield of this element by passing -1 as the ratio.
                this.User.SetShield(this.Attribute, -1f);
            }
            return isEnd;
        }

        public bool CheckIsDead() {
            // A dead enemy's icon starts Out without the enemy's shield being cleared through
            // SetShield.
            if (this.User == null || this.User.InstanceData.Hp <= 0) {
                this.Destroy();
                return true;
            }
            return false;
        }
    }
    #endregion

    #region *** property ***
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is used.
    /// </summary>
    public static DRShieldSkillManager Inst { get; private set; }
    #endregion

    #region *** variable ***
    /// <summary>
    /// At most one entry per enemy, because CreateEnemyShieldIcon replaces an existing one.
    /// </summary>
    List<DREnemyShieldIconCtrl> EnemyShieldIconList = new List<DREnemyShieldIconCtrl>();
    /// <summary>
    /// Slot index is the element's integer value minus one, so value 1 uses slot 0.
    /// </summary>
    DRShieldIconCtrl[] PlayerShieldIcon = new DRShieldIconCtrl[6];
    /// <summary>
    /// Icons playing Out, held until EndCheck reports the animation finished.
    /// </summary>
    List<DRShieldIconCtrl> EndShieldIconList = new List<DRShieldIconCtrl>();
    #endregion

    #region *** function ***
    //***********************************************
    //* MonoBehaviour
    //***********************************************
    void Awake() {
        Inst = this;
    }

    void Update() {
        // 倒されている敵のアイコン削除
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            // Any icon that CheckIsDead returns true for has already started Out before it moves
            // to the end list.
            if (this.EnemyShieldIconList[i].CheckIsDead() == false) {
                continue;
            }
            this.EndShieldIconList.Add(this.EnemyShieldIconList[i]);
            // The index is stepped back after RemoveAt so the entry shifted into this place is not
            // skipped.
            this.EnemyShieldIconList.RemoveAt(i--);
        }
    }

    void LateUpdate() {
        // LateUpdate runs after every Update in the frame, so icons follow where enemies moved
        // this frame.
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            this.EnemyShieldIconList[i].SetIconPosition();
        }
        if (this.EndShieldIconList.Count > 0) {
            for (int i = 0; i < this.EndShieldIconList.Count; ++i) {
                if (this.EndShieldIconList[i].EndCheck() == false) {
                    continue;
                }
                this.EndShieldIconList.RemoveAt(i--);
            }
        }
    }

    void OnFinishScene() {
        this.AllReset();
    }

    //***********************************************
    //* public function
    //***********************************************
    public void CreateEnemyShieldIcon(DREnemyCtrlBase user, DRData.EElement ele, float time, float ratio, bool isStatic = false) {
        if (user == null) {
            return;
        }
        // The enemy's number goes to DRDefenseDownSkillManager before the new shield is set up.
        DRDefenseDownSkillManager.Inst.CheckUseShield(user.MyNumber);
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            // The old icon for the same enemy fades out in the end list while the new one is
            // created.
            if(this.EnemyShieldIconList[i].User == user) {
                this.EnemyShieldIconList[i].Destroy();
                this.EndShieldIconList.Add(this.EnemyShieldIconList[i]);
                this.EnemyShieldIconList.RemoveAt(i);
                break;
            }
        }
        DREnemyShieldIconCtrl icon = new DREnemyShieldIconCtrl(user, ele, time, ratio);
        this.EnemyShieldIconList.Add(icon);
    }

    public void CreatePlayerShieldIcon(DRData.EElement ele, float time, float ratio, bool resume = false) {
        // Assumes the element value minus one falls within the six slots.
        int index = (int)ele - 1;
        if(this.PlayerShieldIcon[index] != null)
        {
            this.PlayerShieldIcon[index].Destroy();
            this.EndShieldIconList.Add(this.PlayerShieldIcon[index]);
            // The old icon leaves the layout by its current x, so later icons shift one slot left.
            DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(this.PlayerShieldIcon[index].Icon.MyTransform.localPosition.x);
            PlayerShieldIcon[index] = null;
        }
       
        this.PlayerShieldIcon[index] = new DRShieldIconCtrl(ele, time, ratio);
        DRPlayerManager.Inst.SetShield(ele, ratio);
        // slideIndex is computed but not read in this method.
        int slideIndex = (DRPlayerManager.Inst.EndurancePlayerExists) ? index + 1 : index;
        // On resume the caller places the icon at a saved x, so it is not appended here.
        if(!resume) {
            DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(this.PlayerShieldIcon[index].Icon.MyTransform);
        }
        // Sets the starting fill, which is 1 unless time is 0.
        this.PlayerShieldIcon[index].SubTime(0); 
    }

    public void CreatePlayerShieldIcon(DRData.EElement ele, float time, float ratio, float x) {
        // Passing true skips the append, so the icon takes only the slot derived from x.
        CreatePlayerShieldIcon(ele, time, ratio, true);
        int index = (int)ele - 1;
        DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(this.PlayerShieldIcon[index].Icon.MyTransform, x);
    }

    public void PlayerUseShield(DRData.EElement ele) {       
        int index = (int)ele - 1;
        if (this.PlayerShieldIcon[index] == null) {
            return;
        }
        // Unlike UseShield, this plays the effect without checking the remaining time.
        this.PlayerShieldIcon[index].Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
    }

    public void EnemyUseShield(DRData.EElement ele, DREnemyCtrlBase user) {
        if (user == null || user.IsDying) {
            return;
        }
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if (this.EnemyShieldIconList[i].User != user) {
                continue;
            }
            // Only the first icon found for this enemy is used; there is at most one.
            this.EnemyShieldIconList[i].UseShield();
            break;
        }
    }

    public void UpdateEnemyShieldTime() {
        if (this.EnemyShieldIconList.Count == 0) {
            return;
        }
        // Enemy shields run on the enemy-only clock, so they are not shortened by time that passes
        // only for the player.
        float sub = DRTime.deltaTime[(int)DRData.TimeType.EnemyOnly];
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if(this.EnemyShieldIconList[i].SubTime(sub) == false) {
                continue;
            }
            this.EndShieldIconList.Add(this.EnemyShieldIconList[i]);
            this.EnemyShieldIconList.RemoveAt(i--);
        }
    }

    public void UpdatePlayerShieldTime() {
        float sub = DRTime.deltaTime[(int)DRData.TimeType.PlayerOnly];
        for (int i = 0; i < this.PlayerShieldIcon.Length; ++i) {
            if (this.PlayerShieldIcon[i] == null) {
                continue;
            }

            // On expiry the icon has already started Out; the player's shield is cleared and the
            // icon leaves the layout, with later icons shifting left.
            if (this.PlayerShieldIcon[i].SubTime(sub) == true) {
                this.EndShieldIconList.Add(this.PlayerShieldIcon[i]);
                DRPlayerManager.Inst.SetShield((DRData.EElement)(i + 1), -1);
                DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(this.PlayerShieldIcon[i].Icon.MyTransform.localPosition.x);
                this.PlayerShieldIcon[i] = null;
            }
        }
    }

    public void SetLayerEnemyIcon(bool isActive) {
        // When active, icons move from the default panel to the foreground panel; when inactive,
        // they move the other way.
        UIPanel outPanel = (isActive) ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DForegroundUIPanel;
        UIPanel inPanel = (isActive) ? DRBattleUtility.Inst.Ref2DForegroundUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if (this.EnemyShieldIconList[i] == null) {
                continue;
            }
            this.EnemyShieldIconList[i].SetLayer(outPanel, inPanel);
        }
    }

    public void SetActiveEnemyIcon(bool isActive) {
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if (this.EnemyShieldIconList[i] == null) {
                continue;
            }
            // Hides or shows the whole icon object without changing its timers or animation.
            this.EnemyShieldIconList[i].Icon.Obj.SetActive(isActive);
        }
    }

    public void CheckUseShield(int myNumber) {
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if (this.EnemyShieldIconList[i].User == null || this.EnemyShieldIconList[i].User.IsDying) {
                continue;
            }
            if (this.EnemyShieldIconList[i].User.MyNumber != myNumber) {
                continue;
            }
            // Subtracting 1000 ends any shield with up to 1000 left, which clears the enemy's
            // shield and starts Out.
            this.EnemyShieldIconList[i].SubTime(1000);
            this.EndShieldIconList.Add(this.EnemyShieldIconList[i]);
            this.EnemyShieldIconList.RemoveAt(i);
            break;
        }
    }

    /// <summary>
    /// Despawns every icon at once, without the Out animation, and empties all three collections.
    /// Icons already despawned by EndCheck have a null Icon and are skipped.
    /// </summary>
    public void AllReset() {
        for (int i = 0; i < this.PlayerShieldIcon.Length; ++i) {
            if (this.PlayerShieldIcon[i] == null) {
                continue;
            }
            if(this.PlayerShieldIcon[i].Icon == null) {
                continue;
            }
            this.PlayerShieldIcon[i].Icon.Despawn();
            this.PlayerShieldIcon[i] = null;
        }
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if (this.EnemyShieldIconList[i] == null) {
                continue;
            }
            if(this.EnemyShieldIconList[i].Icon == null) {
                continue;
            }
            this.EnemyShieldIconList[i].Icon.Despawn();
            this.EnemyShieldIconList[i] = null;
        }
        this.EnemyShieldIconList.Clear();
        for (int i = 0; i < this.EndShieldIconList.Count; ++i) {
            if (this.EndShieldIconList[i] == null) {
                continue;
            }
            if (this.EndShieldIconList[i].Icon == null) {
                continue;
            }
            this.EndShieldIconList[i].Icon.Despawn();
            this.EndShieldIconList[i] = null;
        }
        this.EndShieldIconList.Clear();
    }

    public void CancelPlayerShield(int index) {
        if (this.PlayerShieldIcon[index] != null) {
            // The icon leaves the layout before Destroy, while its x still names its slot.
            DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(this.PlayerShieldIcon[index].Icon.MyTransform.localPosition.x);
            this.PlayerShieldIcon[index].Destroy();
            this.EndShieldIconList.Add(this.PlayerShieldIcon[index]);
            this.PlayerShieldIcon[index] = null;
        }
        // The player's shield of this element is cleared even when the slot holds no icon.
        DRPlayerManager.Inst.SetShield((DRData.EElement)(index + 1), -1);
    }

    /// <summary>
    /// Changes only the ratio held by DRPlayerManager. The icon keeps its original ReduceRatio,
    /// which GetPlayerShieldReduceRatio still returns.
    /// </summary>
    public void AmplifyPlayerShieldReduceRatio(int index, float amplificationRatio) {
        float reduceRatio = DRPlayerManager.Inst.GetShieldReduceRatio((DRData.EElement)(index + 1));

        // An element with no active shield reports zero or less and is left unchanged.
        if (reduceRatio <= 0f) {
            return;
        }

        // Example: 0.25 times 1.5 is 0.375, and rounding up at two decimals gives 0.38.
        float convReduceRatio = reduceRatio * amplificationRatio;
        //小数点２桁で切り上げ
        convReduceRatio = this.CeilDecimalPlace(convReduceRatio, 2f);

        DRPlayerManager.Inst.SetShield((DRData.EElement)(index + 1), convReduceRatio);
    }

    public void ResumePlayerShieldIcon(DRData.EElement ele, float baseTime, float remainTime, float ratio, float x) {
        // The icon is built with baseTime, so after ResumeRemainTime the fill is remainTime /
        // baseTime.
        this.CreatePlayerShieldIcon(ele, baseTime, ratio, x);
        int index = (int)ele - 1;
        this.PlayerShieldIcon[index].ResumeRemainTime(remainTime);
    }

    /// <summary>
    /// The new icon is always appended, so it sits at the last index. This holds only when user is
    /// not null; otherwise nothing is added.
    /// </summary>
    public void ResumeEnemyShieldIcon(DREnemyCtrlBase user, DRData.EElement ele, float baseTime, float remainTime, float ratio) {
        if (user == null) {
            return;
        }
        // The replaced icon, if any, is removed before the new one is added, so the new one is
        // last.
        this.CreateEnemyShieldIcon(user, ele, baseTime, ratio, false);
        int lastIndex = this.EnemyShieldIconList.Count - 1;
        
        this.EnemyShieldIconList[lastIndex].ResumeRemainTime(remainTime);
    }

    /// <summary>
    /// Six entries in slot order, with -1 for an empty slot. Each matching Get method uses the same
    /// order, so together they describe one slot.
    /// </summary>
    public float[] GetPlayerShieldRemainTime() {
        return new float[] {
            (this.PlayerShieldIcon[0] != null) ? this.PlayerShieldIcon[0].RemainTime : -1,
            (this.PlayerShieldIcon[1] != null) ? this.PlayerShieldIcon[1].RemainTime : -1,
            (this.PlayerShieldIcon[2] != null) ? this.PlayerShieldIcon[2].RemainTime : -1,
            (this.PlayerShieldIcon[3] != null) ? this.PlayerShieldIcon[3].RemainTime : -1,
            (this.PlayerShieldIcon[4] != null) ? this.PlayerShieldIcon[4].RemainTime : -1,
            (this.PlayerShieldIcon[5] != null) ? this.PlayerShieldIcon[5].RemainTime : -1,
        };
    }

    public float[] GetPlayerShieldBaseTime() {
        return new float[] {
            (this.PlayerShieldIcon[0] != null) ? this.PlayerShieldIcon[0].BaseTime : -1,
            (this.PlayerShieldIcon[1] != null) ? this.PlayerShieldIcon[1].BaseTime : -1,
            (this.PlayerShieldIcon[2] != null) ? this.PlayerShieldIcon[2].BaseTime : -1,
            (this.PlayerShieldIcon[3] != null) ? this.PlayerShieldIcon[3].BaseTime : -1,
            (this.PlayerShieldIcon[4] != null) ? this.PlayerShieldIcon[4].BaseTime : -1,
            (this.PlayerShieldIcon[5] != null) ? this.PlayerShieldIcon[5].BaseTime : -1,
        };
    }

    public float[] GetPlayerShieldReduceRatio() {
        return new float[] {
            (this.PlayerShieldIcon[0] != null) ? this.PlayerShieldIcon[0].ReduceRatio : -1,
            (this.PlayerShieldIcon[1] != null) ? this.PlayerShieldIcon[1].ReduceRatio : -1,
            (this.PlayerShieldIcon[2] != null) ? this.PlayerShieldIcon[2].ReduceRatio : -1,
            (this.PlayerShieldIcon[3] != null) ? this.PlayerShieldIcon[3].ReduceRatio : -1,
            (this.PlayerShieldIcon[4] != null) ? this.PlayerShieldIcon[4].ReduceRatio : -1,
            (this.PlayerShieldIcon[5] != null) ? this.PlayerShieldIcon[5].ReduceRatio : -1,
        };
    }

    /// <summary>
    /// -1 cannot be a layout x, since x values are -294 + 40 * i.
    /// </summary>
    public float[] GetPlayerShieldPositionX() {
        return new float[] {
            (this.PlayerShieldIcon[0] != null) ? this.PlayerShieldIcon[0].Icon.MyTransform.localPosition.x : -1,
            (this.PlayerShieldIcon[1] != null) ? this.PlayerShieldIcon[1].Icon.MyTransform.localPosition.x : -1,
            (this.PlayerShieldIcon[2] != null) ? this.PlayerShieldIcon[2].Icon.MyTransform.localPosition.x : -1,
            (this.PlayerShieldIcon[3] != null) ? this.PlayerShieldIcon[3].Icon.MyTransform.localPosition.x : -1,
            (this.PlayerShieldIcon[4] != null) ? this.PlayerShieldIcon[4].Icon.MyTransform.localPosition.x : -1,
            (this.PlayerShieldIcon[5] != null) ? this.PlayerShieldIcon[5].Icon.MyTransform.localPosition.x : -1,
        };
    }

    /// <summary>
    /// Returns the first living enemy with this number. When there is none, the outputs are Fire
    /// and -1 and the method returns false.
    /// </summary>
    public bool GetEnemyShieldData(int myNumber, out DRData.EElement ele, out float baseTime, out float remainTime, out float reduceRatio) {
        for (int i = 0; i < this.EnemyShieldIconList.Count; ++i) {
            if (this.EnemyShieldIconList[i].User == null || this.EnemyShieldIconList[i].User.IsDying) {
                continue;
            }
            if (this.EnemyShieldIconList[i].User.MyNumber != myNumber) {
                continue;
            }
            ele = this.EnemyShieldIconList[i].Attribute;
            baseTime = this.EnemyShieldIconList[i].BaseTime;
            remainTime = this.EnemyShieldIconList[i].RemainTime;
            reduceRatio = this.EnemyShieldIconList[i].ReduceRatio;
            return true;
        }
        ele = DRData.EElement.Fire;
        baseTime = -1;
        remainTime = -1;
        reduceRatio = -1;
        return false;
    }

    /// <summary>
    /// Rounds away from zero: 0.375 gives 0.38, and -0.375 gives -38 hundredths, so -0.38. The
    /// ceiling and the division are done in decimal.
    /// </summary>
    private float CeilDecimalPlace(float targetDecimal, float place) {
        float result = 0;
        float digits = Mathf.Pow(10f, place);

        if (targetDecimal > 0) {
            result = (float)(System.Math.Ceiling((decimal)(targetDecimal * digits)) / (decimal)digits);
        }
        else {
            result = (float)(System.Math.Floor((decimal)(targetDecimal * digits)) / (decimal)digits);
        }
        return result;
    }
    #endregion
}
