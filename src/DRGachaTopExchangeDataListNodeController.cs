/*
 * Drives one row of the exchange list. Initialize stores the row's ExchangeData in
 * refObserver.Content, fills the item details panel, and sets up the period overlay from whichever
 * reward record the entry carries. During a tab-change move the row's colliders are disabled; when
 * the list's slide-in completes they are re-enabled and the item details are filled again. The
 * exchange button and the unit-detail button read the same stored content, so both rely on
 * Initialize having run first.
 */
using DRData;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class DRGachaTopExchangeDataListNodeController : DRUIMonoBehaviour
                                                {
                                                    //-------------------------
                                                    //! @private メンバ変数
                                                    //-------------------------
                                                    [SerializeField]
                                                    private DRExchangeRewardsObserver refObserver;
                                                    /// <summary>
                                                    /// Every collider in this list is switched off during
                                                    /// a tab-change move and back on when the list's
                                                    /// slide-in completes, so the row cannot be tapped
                                                    /// while it moves.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private List<Collider2D> refColliderList;
                                                    [SerializeField]
                                                    private GameObject refExchangeButtonObj;
                                                    /// <summary>
                                                    /// Item details panel, active only when the entry's
                                                    /// ExchangeType is Item.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private GameObject refItemDataObj;
                                                    [SerializeField]
                                                    private UITexture refItemIconTexture;
                                                    [SerializeField]
                                                    private UILabel refItemNameLabel;
                                                    [SerializeField]
                                                    private UILabel refItemEffectTimeLabel;
                                                    [SerializeField]
                                                    private UILabel refItemDescriptionLabel;
                                                    /// <summary>
                                                    /// Initialized with the entry's reward record and
                                                    /// with whether ExchangeRewardChecker reports that
                                                    /// record as exchangeable.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private ExchangeRewardListCellOverlap refOverlap;

                                                    //反転移動終了
                                                    private void OnModifiedExchangeTabType()
                                                    {
                                                        // Turns off input on the row while the list plays
                                                        // its reverse move.
                                                        refColliderList.ForEach(c => c.enabled = false);
                                                        CheckExchangeButton();
                                                    }

                                                    //移動終了イベント
                                                    private void OnCompleteExchangeDataListVisibleMove()
                                                    {
                                                        refColliderList.ForEach(c => c.enabled = true);
                                                        CheckExchangeButton();
                                                        // Fills the item details again from the stored
                                                        // content; SettingItemData returns early if no
                                                        // content has been set yet.
                                                        SettingItemData();
                                                    }

                                                    //交換ボタン押した
                                                    public void _OnClickExchangeButton()
                                                    {
                                                        // Sends the row's ExchangeData along with the
                                                        // OnClickExchangeButton message; the row itself
                                                        // performs no exchange.
                                                        DRUIMonoBehaviour.BroadcastMessage(this.gameObject, "OnClickExchangeButton", refObserver.Content);
                                                    }

                                                    //フラグメントソウルモデルを見る
                                                    public void _OnClickFragmentSoulDetailUnitButton()
                                                    {
                                                        // Expects the first reward in the set to be a
                                                        // DRRewardUnit. The cast uses as, so any other
                                                        // reward type gives null here.
                                                        DRReward rewardBase = refObserver.Content.RewardSet.RewardList[0];
                                                        DRRewardUnit rewardUnit = rewardBase as DRRewardUnit;

                                                        // Opens the pictorial book for that unit, passing
                                                        // GachaTopScene as the scene name.
                                                        DRCommonUIUtility.ChangePictorialBookScene("GachaTopScene", rewardUnit.Unit);
                                                    }

                                                    //-------------------------
                                                    //! @public メンバ関数
                                                    //-------------------------
                                                    public void Initialize(UIPanel listPanel, DRGachaTopExchangeDataListCreator.ExchangeData data)
                                                    {
                                                        // Stored first because SettingItemData and
                                                        // CheckPeriodType both read refObserver.Content.
                                                        refObserver.Content = data;
                                                        SettingItemData();
                                                        CheckPeriodType();
                                                    }

                                                    //-------------------------
                                                    //! @private メンバ関数
                                                    //-------------------------
                                                    private void CheckExchangeButton()
                                                    {
                                                        //何故か処理しなくてもボタンは機能しているので放置
                                                    }

                                                    private void SettingItemData()
                                                    {
                                                        // Null content means Initialize has not run yet, so
                                                        // nothing is shown.
                                                        if (refObserver.Content == null)
                                                        {
                                                            return;
                                                        }

                                                        //アイテムの時はアイテム情報出す
                                                        if (refObserver.Content.ExchangeType != EExchangeType.Item)
                                                        {
                                                            // SetActive is called only when the panel's state
                                                            // actually changes.
                                                            if (refItemDataObj.activeSelf)
                                                            {
                                                                refItemDataObj.SetActive(false);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (refItemDataObj.activeSelf == false)
                                                            {
                                                                refItemDataObj.SetActive(true);
                                                            }

                                                            // For Item entries the first reward is taken as a
                                                            // battle item, and its name, cool time and skill
                                                            // description fill the labels.
                                                            DRReward rewardBase = refObserver.Content.RewardSet.RewardList[0];
                                                            DRRewardBattleItem rewardBattleItem = rewardBase as DRRewardBattleItem;

                                                            refItemNameLabel.text = rewardBattleItem.BattleItem.Name;
                                                            // The cool time is formatted into the
                                                            // Common_EffectTime_Seconds localization string.
                                                            refItemEffectTimeLabel.text = Localization.Format("Common_EffectTime_Seconds", rewardBattleItem.BattleItem.CoolTime.ToString());
                                                            // Turns each literal backslash followed by n in the
                                                            // description into a real line break.
                                                            refItemDescriptionLabel.text = rewardBattleItem.BattleItem.Skill.Description.Replace("\\n", "\n");

                                                            // The icon texture loads asynchronously, so it can
                                                            // appear after the labels are already filled.
                                                            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, rewardBattleItem.BattleItem, refItemIconTexture);
                                                        }
                                                    }

                                                    private void CheckPeriodType()
                                                    {
                                                        if (refObserver.Content == null)
                                                        {
                                                            return;
                                                        }
                                                        var ringdata = refObserver.Content.RingData;
                                                        // Ring data takes precedence. When RingData is null
                                                        // the fragment-soul record is used, and both record
                                                        // types are handled through IExchangeReward.
                                                        IExchangeReward exchange = ringdata != null ? (IExchangeReward)ringdata : refObserver.Content.FragmentSoulData;

                                                        // ExchangeRewardChecker decides from the record
                                                        // whether it can be exchanged, and that result goes
                                                        // to the overlay together with the record.
                                                        bool is_exchangeable = ExchangeRewardChecker.IsExchangeable(exchange);
                                                        refOverlap.Init(exchange, is_exchangeable);
                                                    }


                                                }
