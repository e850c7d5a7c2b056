/// <summary>
/// Carries one friend point charge snapshot that the Content setter broadcasts as
/// OnModifiedFriendPointChargeData. The constructor sets the points and the two times. The effect
/// methods work in order: StartEffect zeroes EffectPoint and saves ChargedPoint as
/// CurrentMaxChargedPoint. UpdateEffect then sets ChargedPoint to that saved value minus the effect
/// points, so 120 saved with UpdateEffect(30) gives 90. EndEffect applies the full saved value,
/// leaving 0. Changing a Data object does not broadcast by itself; receivers only see it when
/// Content is assigned again. PreCommunication only stores its value.
/// </summary>
public class DRFriendPointChargeObserver : DRObserverBase<DRFriendPointChargeObserver.Data>
{
	protected override string ModifiedMessageMethod { get { return "OnModifiedFriendPointChargeData"; } }

	public class Data
	{
		/// <summary>
		/// 現在のチャージ済みふれんどポイント
		/// </summary>
		public int ChargedPoint { get; private set; }
		/// <summary>
		/// チャージ完了時刻
		/// </summary>
		public System.DateTime CompleteDateTime { get; private set; }
		/// <summary>
		/// 現在時刻
		/// </summary>
		public System.DateTime CurrentDateTime { get; private set; }
		/// <summary>
		/// エフェクト中に反映されたふれんどポイント
		/// </summary>
		public int EffectPoint { get; private set; }
		/// <summary>
		/// 現在の最大チャージ済みふれんどポイント
		/// </summary>
		public int CurrentMaxChargedPoint { get; private set; }
		/// <summary>
		/// 通信時に一時保存するチャージ済みふれんどポイント
		/// </summary>
		public int PreCommunicationFriendPoint { get; private set; }

		public Data(int chargedFriendPoint, System.DateTime completeDateTime, System.DateTime currentDateTime)
		{
			ChargedPoint = chargedFriendPoint;
			CompleteDateTime = completeDateTime;
			CurrentDateTime = currentDateTime;
		}

		public void PreCommunication(int friendPoint)
		{
			PreCommunicationFriendPoint = friendPoint;
		}

		public void StartEffect()
		{
			EffectPoint = 0;
			CurrentMaxChargedPoint = ChargedPoint;
		}

		public void UpdateEffect(int effectPoint)
		{
			EffectPoint = effectPoint;
			ChargedPoint = CurrentMaxChargedPoint - EffectPoint;
		}

		public void EndEffect()
		{
			UpdateEffect(CurrentMaxChargedPoint);
		}

		public override string ToString()
		{
			return string.Format("ChargedFriendPoint = {0} CompleteDateTime = {1} CurrentDateTime = {2}",
				ChargedPoint,
				CompleteDateTime,
				CurrentDateTime
			);
		}
	}
}
