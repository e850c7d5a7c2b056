/*
 * Fills a user profile panel: element sprite, name, rank, greeting and a list of unit slots.
 * SetUpUnitData is the entry point. It stores the player, maps the leader list onto slots by index
 * and then runs the Setting helpers, each of which walks UnitDataList and shows or hides that
 * slot's widgets. A slot whose unit is null is emptied or hidden. The sort-dependent label and
 * tween methods read SortButtonManager and do nothing while it is unset. The numbered slot buttons
 * pick that slot's unit as SelectPlayersLeader before switching to the unit detail scene.
 */
using UnityEngine;
using DRData;
using System.Collections.Generic;
using System;
using System.Text;

public class DRUserDataWindowBase : MonoBehaviour
{
	// ユーザー基本情報
	[Serializable]
	public class SettingUserData
	{
		public UISprite 			UserElementSprite;		// 属性
		public UILabel 				UserNameLabel;			// 名前
		public UILabel 				UserRankLabel;			// ランク
		/// <summary>
		/// SetUpUnitData writes the player's greeting into this label, not a rank.
		/// </summary>
		public UILabel				WordLabel;				// 裏ランク
		public GameObject 			FavoriteObj;			// お気に入りのチェック
	}

	// ユニット情報
	[Serializable]
	public class SettingUnitData
	{
		public UITexture 			UnitIcon;				// ユニットアイコン
		public UISprite 			NoUnitIcon;				// ユニットを持っていないことを示すスプライト
		/// <summary>
		/// Filled at run time by SetUpUnitData. A null value marks an empty slot, and every Setting
		/// helper checks it before reading unit data.
		/// </summary>
		[HideInInspector] public DRDataPlayerUnitInstance	UnitInstanceData; // 設定しているユニット
		public UILabel 				UnitDataLabel;			// ユニットパターンから表示されるラベル
		public UILabel 				UnitSkillLevelLabel;	// スキルレベル
		public UISprite 			LimitBreakIcon;			// 限界突破の棒
		public UISprite				OverMaxLevelIcon;		// 限界レベルを超える突破レベル
		public UISprite 			RarityIcon;				// レアリティの背景
		public UILabel 				RarityLabel;			// レアリティ
		public DRTrustyRankIcon 	TrustyRankIcon;			// 龍醒ランクアイコン
		public GameObject 			TrustyRankBackground;	// 龍醒ランクアイコンの背景
	}
	
	// 外部からデータを設定する場合のフラグ
	[SerializeField]
	private bool IsOtherUserData = false;
	
	// フラグで設定したユーザーのユーザー情報
	[SerializeField]
	protected SettingUserData UserData;

	// 上記で設定したユーザーのユニットパターン
	[SerializeField]
	protected List<SettingUnitData> UnitDataList = new List<SettingUnitData>();

	// フラグで設定したユーザーの最終ログイン時刻
	[SerializeField]
	protected GameObject LastLoginDateLabelObj;
	
	// Tween の親 Transform
	[SerializeField]
	protected Transform TweenParentTransform;

	// 画面演出管理スクリプト
	protected DRUIMoveSceneStart SlideFadeUIData;

	// ソートボタンを持っているユーザーならば設定
	protected DRSortButtonManager SortButtonManager;

	// お気に入りかどうか
	protected bool IsFavorite;

	// 現在のユーザーの表示順
	protected int NowOrderNum = 1;

	/// <summary>
	/// Stored by SetUpUnitData and later read by SettingLastLoginDate for the last access time.
	/// </summary>
	protected DRDataPlayer PlayerData;

	protected bool IsIgnoreRarityEffect;

	/// <summary>
	/// The unit that ChangeUnitDetail opens. Setup resets it to the first leader, and the slot
	/// buttons replace it with their slot's unit.
	/// </summary>
	protected DRDataPlayerUnitInstance SelectPlayersLeader;

    protected int NowListOrderIndex;

	/// セットアップ ( プレイヤーデータから )
	public void SetUpUnitData(DRUIMoveSceneStart slideFadeUIData, DRDataPlayer playerData, List<DRDataPlayerUnitInstance> inLeaderUnitData)
	{
		// These assignments run before the null check, so a null player still replaces the stored
		// data and clears the leader while the widgets keep their previous values.
		SlideFadeUIData = slideFadeUIData;
		PlayerData = playerData;
		SelectPlayersLeader = null;
		
		// データがないなら更新しない
		if (PlayerData == null)
		{
			return;
		}
		
		// 属性、名前、ランク設定
		UserData.UserElementSprite.spriteName 	= DRCommonUIUtility.GetSecretTypeSpriteName(PlayerData.SecretType);
		UserData.UserNameLabel.text = PlayerData.Name;
		UserData.UserRankLabel.text = string.Format(Localization.Get("Common_Rank_Value"), PlayerData.Level.ToString());

		StringBuilder textBuilder = new StringBuilder();
		// NGUI color markup: [502811] sets a hex color and [-] ends it, while [c]...[/c] keeps the
		// label's own tint from changing that color.
		textBuilder.Append("[c][502811]");
		textBuilder.Append(PlayerData.Greeting);
		textBuilder.Append("[-][/c]");
		UserData.WordLabel.text = textBuilder.ToString();
		
		// ユニット情報設定
		for (int i = 0; i < this.UnitDataList.Count; ++i)
		{
			// Each slot is cleared first so slots past the leader count cannot keep a previous
			// user's unit. For example, three slots and two leaders leave slot 2 null.
			this.UnitDataList[i].UnitInstanceData = null;
			if (i < inLeaderUnitData.Count)
			{
				this.UnitDataList[i].UnitInstanceData = inLeaderUnitData[i];
			}
		}
		// An empty leader list leaves no selected leader.
		this.SelectPlayersLeader = inLeaderUnitData.Count > 0 ? inLeaderUnitData[0] : null;

		// お気に入りマーク設定
		SettingFavoriteMark();

		// レベル設定
		SettingLevelLabel();

		// The skill labels follow the level labels. The limit break icons, face icons and last
		// login then run in the order below.
		SettingSkillLevelLabel();

		// 限界突破
		SettingLimitBreakIcon();
		SettingOverMaxLevelIcon();

		// 顔
		SettingFaceIcon();

		// 最終ログイン
		SettingLastLoginDate();
	}

	/// 現在のユーザー情報に応じてユニット詳細画面に遷移する
	public void ChangeUnitDetail()
	{
		// No-op when no unit is selected, including after a slot button picked an empty slot.
		if (this.SelectPlayersLeader == null)
		{
			return;
		}
		// Forwards the current scene name and the serialized IsOtherUserData flag together with
		// the selected unit.
		DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, this.SelectPlayersLeader, IsOtherUserData);
	}

	public Transform GetTweenParentTransform()
	{
		return TweenParentTransform;
	}

	/// ユニット詳細へ ( ボタンから )
	public virtual void OnUnitDetailButtonClick()
	{
		ChangeUnitDetail();
	}

	public void OnUnitDetailButtonClick_0()
	{
		// Guards against slot indexes beyond the configured list. If the slot exists but is empty,
		// SelectPlayersLeader becomes null and ChangeUnitDetail then returns without changing
		// scene.
		if (this.UnitDataList.Count <= 0)
		{
			return;
		}
		this.SelectPlayersLeader = this.UnitDataList[0].UnitInstanceData;
		this.ChangeUnitDetail();
	}
	public void OnUnitDetailButtonClick_1()
	{
		if (this.UnitDataList.Count <= 1)
		{
			return;
		}
		this.SelectPlayersLeader = this.UnitDataList[1].UnitInstanceData;
		this.ChangeUnitDetail();
	}
	public void OnUnitDetailButtonClick_2()
	{
		if (this.UnitDataList.Count <= 2)
		{
			return;
		}
		this.SelectPlayersLeader = this.UnitDataList[2].UnitInstanceData;
		this.ChangeUnitDetail();
	}

    public int GetNowListOrderIndex()
    {
        return NowListOrderIndex;
    }

	/// 順位表示( 設定 )
	void SettingUnitDataLabel()
	{
		// Only delegates to the level display.
		SettingLevelLabel();
	}

	/// レベルを表示( 設定 )
	protected virtual void SettingLevelLabel()
	{
		// Level mode: the rarity widgets are hidden and the level label is shown. An empty slot
		// gets a blank label, but its label object is not hidden.
		this.UnitDataList.ForEach(data =>
		{
			// レアリティ用の表示は切る
			if (data.RarityIcon != null && data.RarityIcon.gameObject.activeSelf)
			{
				data.RarityIcon.gameObject.SetActive(false);
			}
			if (data.RarityLabel != null && data.RarityLabel.gameObject.activeSelf)
			{
				data.RarityLabel.gameObject.SetActive(false);
			}

			if (data.UnitInstanceData == null)
			{
				data.UnitDataLabel.text = string.Empty;
				return;
			}
			
			// レベルは表示する
			if (!data.UnitDataLabel.gameObject.activeSelf)
			{
				data.UnitDataLabel.gameObject.SetActive(true);
			}

			// A level at or above its cap shows the max text. For example, Level 80 with LevelMax
			// 80 shows the max text in a pale yellow tint.
			if (data.UnitInstanceData.Level >= data.UnitInstanceData.LevelMax)
			{
				data.UnitDataLabel.text = Localization.Get("Common_Max_Level");
				// The label's current alpha is kept so a running fade is not reset by the color
				// change.
				data.UnitDataLabel.color = new Color(1.0f, 1.0f, 0.6f, data.UnitDataLabel.alpha);
			}
			else
			{
				data.UnitDataLabel.text = string.Format(Localization.Get("Common_Now_Level"), data.UnitInstanceData.Level.ToString());
				data.UnitDataLabel.color = new Color(1.0f, 1.0f, 1.0f, data.UnitDataLabel.alpha);
			}
		});
	}

	/// レアリティを表示、設定 ( メインのランキング表示でソートボタンを押さないと何も更新されない
	virtual protected void SettingSubDataLabel()
	{
		// ソートボタンがセットされていない場合表示しない
		if (SortButtonManager == null)
		{
			return;
		}

		// レアリティならレアリティのみ表示
		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			// ユニットデータの実数値の表示は切る( データが入っていれば取得表示)
			this.UnitDataList.ForEach((data) =>
			{
				if (data.UnitDataLabel.gameObject.activeSelf)
				{
					data.UnitDataLabel.gameObject.SetActive(false);
				}
				data.UnitDataLabel.text = string.Empty;
				if (data.UnitInstanceData == null)
				{
					// The rarity widgets are optional here, as in the populated branch below.
					if (data.RarityIcon != null && data.RarityIcon.gameObject.activeSelf)
					{
						data.RarityIcon.gameObject.SetActive(false);
					}
					if (data.RarityLabel != null && data.RarityLabel.gameObject.activeSelf)
					{
						data.RarityLabel.gameObject.SetActive(false);
					}
					return;
				}

				if (data.RarityIcon != null && !data.RarityIcon.gameObject.activeSelf)
				{
					data.RarityIcon.gameObject.SetActive(true);
				}
				if (data.RarityLabel != null)
				{
					data.RarityLabel.text = data.UnitInstanceData.Rank.ToString();
					if (!data.RarityLabel.gameObject.activeSelf)
					{
						data.RarityLabel.gameObject.SetActive(true);
					}
				}
				return;
			});
			return;
		}

		// Any other sort shows the number GetSortByUnitData returns for the unit, in green.
		this.UnitDataList.ForEach(data =>
		{
			if (data.UnitInstanceData == null)
			{
				data.UnitDataLabel.text =string.Empty;
				return;
			}

			int wkNum = DRSortUtility.GetSortByUnitData(SortButtonManager.NowSortType, data.UnitInstanceData);
			// A negative result returns early and leaves the label's previous text and color
			// untouched.
			if (wkNum < 0)
			{
				return;
			}

			data.UnitDataLabel.text = wkNum >= 0 ? wkNum.ToString() : string.Empty;
			data.UnitDataLabel.color = new Color(0.25f, 1f, 0f, data.UnitDataLabel.alpha);
		});
	}

	/// みんなのランキングでのUnitの表示変化( コルーチンで呼び出し中)
	virtual protected void UpdateUnitDataTween()
	{
		// シングルトンの取得
		if (DRGlobalCalculateManager.Inst == null)
		{
			return;
		}
		if (SortButtonManager == null)
		{
			return;
		}

		// Only the first slot's unit is probed. Its result decides the mode for every slot: a
		// value of zero or more selects the fading sort display, and a negative value falls back
		// to levels at full alpha.
		int wkNum = DRSortUtility.GetSortByUnitData(SortButtonManager.NowSortType, this.UnitDataList[0].UnitInstanceData);
		if (wkNum >= 0)
		{
			// 非レアリティ
			this.UnitDataList.ForEach(data =>
			{
				// Every slot reads the same global tween value, so all labels fade together. The
				// rarity widgets follow only while the sort is Rarity.
				data.UnitDataLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				if (SortButtonManager.NowSortType != DRSortUtility.SortTypeID.Rarity)
				{
					return;
				}
				if (data.RarityIcon != null)
				{
					data.RarityIcon.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				}
				if (data.RarityLabel != null)
				{
					data.RarityLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				}
			});
		}
		else
		{
			// 比較ソートでない場合、詳細設定
			this.SettingLevelLabel();
			this.UnitDataList.ForEach(data =>
			{
				data.UnitDataLabel.alpha = 1f;
			});
		}
	}

	/// お気に入りが設定されている場合、お気に入りのマークを設定
	protected void SettingFavoriteMark()
	{
		// お気に入りが設定されている場合、お気に入りのマークを設定
		if (this.UserData.FavoriteObj != null && this.UserData.FavoriteObj.activeSelf != this.IsFavorite)
		{
			this.UserData.FavoriteObj.SetActive(this.IsFavorite);	// 上記で保持しているフラグで設定
		}
	}

	/// ユニットアイコン、スプライト設定 ( 自分以外の場合は非同期ロードになるので、サイズを見て判断しない )
	protected void SettingFaceIcon()
	{
		this.UnitDataList.ForEach(data =>
		{
			if (data.UnitInstanceData != null)
			{
				// The face texture loads asynchronously into UnitIcon. The visibility changes
				// below do not wait for that load to finish.
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, data.UnitInstanceData, data.UnitIcon);
			}
			if (data.TrustyRankIcon != null)
			{
				var hasUnit = data.UnitInstanceData != null;
				data.TrustyRankIcon.gameObject.SetActive(hasUnit);
				if (hasUnit)
				{
					// unit goodwill trutsy rank
					data.TrustyRankIcon.Init(data.UnitInstanceData, DRTrustyRankIcon.Size.Small);

					// Trusty rank icons are tinted gray until the saved tutorial finished flag is
					// set.
					var color = DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ? Color.white : Color.gray;

					data.TrustyRankIcon.ColorTint(color);	
				}
			}
			// When both widgets are assigned, exactly one is shown per slot: the unit icon for a
			// filled slot or the no-unit sprite for an empty one.
			if (data.UnitIcon != null && data.UnitIcon.gameObject.activeSelf != (data.UnitInstanceData != null) )
			{
				data.UnitIcon.gameObject.SetActive(data.UnitInstanceData != null);
			}
			if (data.NoUnitIcon != null && data.NoUnitIcon.gameObject.activeSelf != (data.UnitInstanceData == null) )
			{
				data.NoUnitIcon.gameObject.SetActive( data.UnitInstanceData == null);
			}
		});
	}

	/// スキルレベル設定
	protected void SettingSkillLevelLabel()
	{
		this.UnitDataList.ForEach(data =>
		{
			if (data.UnitSkillLevelLabel == null)
			{
				return;
			}
			// The skill level needs an active skill. A unit without one gets a blank label, just
			// like an empty slot.
			if (data.UnitInstanceData != null && data.UnitInstanceData.ActiveSkill != null)
			{
				data.UnitSkillLevelLabel.text = string.Format(Localization.Get("Common_Now_Skill_Level"), data.UnitInstanceData.SkillLevel.ToString());
				// A skill at or above its cap gets the same pale yellow as a maxed level.
				if (data.UnitInstanceData.SkillLevel >= data.UnitInstanceData.SkillLevelMax)
				{
					data.UnitSkillLevelLabel.color = new Color(1.0f, 1.0f, 0.6f, 1.0f);
				}
				else
				{
					data.UnitSkillLevelLabel.color = Color.white;
				}
			}
			else
			{
				data.UnitSkillLevelLabel.text = string.Empty;
			}
		});
	}

	/// 最終ログイン日時
	void SettingLastLoginDate()
	{
		if (this.LastLoginDateLabelObj == null)
		{
			return;
		}

		// Only the Days, then Hours, then Minutes component of the span is shown. A span of 1 day
		// 5 hours shows 1 day, 3 h 20 m shows 3 hours, and 30 seconds shows 1 minute. A negative
		// span also ends in the minute branch and shows 1.
		TimeSpan timeSpan = DRServerTime.Time - PlayerData.LastAccessDate;

		// The object is expected to carry a UILabel.
		UILabel label = this.LastLoginDateLabelObj.GetComponent<UILabel>();
		if (timeSpan.Days > 0)
		{
			label.text = string.Format(Localization.Get("Common_LastLogin_Date"), timeSpan.Days.ToString());
		}
		else if (timeSpan.Hours > 0)
		{
			label.text = string.Format(Localization.Get("Common_LastLogin_Hour"), timeSpan.Hours.ToString());
		}
		else
		{
			int minutes = timeSpan.Minutes;
			if (minutes < 1)
			{
				minutes = 1;
			}
			label.text = string.Format(Localization.Get("Common_LastLogin_Minute"), minutes.ToString());
		}
	}

	/// ユニット画像と限界突破表示
	protected void SettingLimitBreakIcon()
	{
		this.UnitDataList.ForEach(data =>
		{
			if (data.LimitBreakIcon == null)
			{
				return;
			}
			
			if (data.UnitInstanceData == null)
			{
				if (data.LimitBreakIcon.gameObject.activeSelf)
				{
					data.LimitBreakIcon.gameObject.SetActive(false);
				}
				return;
			}

			bool isLimitBreak = false;
			int limitBreakLevel = 0;
			// Any positive OverRank turns the break display on, and the same value gives the
			// number of steps.
			isLimitBreak = data.UnitInstanceData.PlayerUnitBase.OverRank > 0;
			limitBreakLevel = data.UnitInstanceData.PlayerUnitBase.OverRank;

			DRCommonUIUtility.LimitBreakIcon(data.LimitBreakIcon, null, isLimitBreak, limitBreakLevel, 10);
		});
	}

	/// 限界レベルを超える突破レベル表示
	protected void SettingOverMaxLevelIcon()
	{
		for (int i = 0; i < this.UnitDataList.Count; i++)
		{
			// An indexed loop is used because the position adjustment looks the slot up by index.
			SettingUnitData data = this.UnitDataList[i];
			if (data.OverMaxLevelIcon == null)
			{
				continue;
			}
			
			if (data.UnitInstanceData == null)
			{
				if (data.OverMaxLevelIcon.gameObject.activeSelf)
				{
					data.OverMaxLevelIcon.gameObject.SetActive(false);
				}
				continue;
			}

			int overMaxLevelCount = data.UnitInstanceData.OverMaxLevelCount;
			// The icon shows only when a growth limit id is present and the over-max count is
			// positive.
			var isLimitBreak = data.UnitInstanceData.GrowthUpLimitId.HasValue && overMaxLevelCount > 0;
			
			// 限界レベルを超える突破レベルを一部隠すことがあるので突破段階数の表示で位置調整する。
			if (isLimitBreak)
			{
				// The icon is moved before it is drawn, and only when it will be shown.
				this.AdjustOverMaxLevelIconPosition(i);
			}
			
			DRCommonUIUtility.LimitBreakIcon(data.OverMaxLevelIcon, null, isLimitBreak, overMaxLevelCount, 10);
		}
	}

	/// <summary>
	/// 限界レベルを超える突破レベルアイコンの位置を調整する。
	/// </summary>
	void AdjustOverMaxLevelIconPosition (int i)
	{
		SettingUnitData wkData = this.UnitDataList[i];
		
		// 複数アイコンを表示したチーム状況から最初の位置を計算。
		int overRank = wkData.UnitInstanceData.PlayerUnitBase.OverRank;
		// 突破段一つで10高さを調整する。
		float iconPosY = ( wkData.LimitBreakIcon.transform.localPosition.y );
		// Moves the icon down 10 units per OverRank step from the limit break icon's y. For
		// example, y 50 with OverRank 3 gives 20. LimitBreakIcon must be assigned for any slot
		// that reaches this point.
		float firstIconPosY = iconPosY - (overRank * 10);
		Vector3 wkPos = wkData.OverMaxLevelIcon.transform.localPosition;
		wkPos.y = firstIconPosY;
		wkData.OverMaxLevelIcon.transform.localPosition = wkPos;
	}
}
