/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    /// <summary>
    /// An immutable holder: the constructor sets all four properties and their setters are private,
    /// so a slot cannot change after creation. The unit instance is kept as the same reference that
    /// was passed in.
    /// </summary>
    public class SupportSlot
    {
        public long PartyID { get; private set; }
        public DRData.DRDataPlayerUnitInstance PlayerUnitInstance { get; private set; }
        public int SlotRowNumber { get; private set; }
        public int SlotColumnNumber { get; private set; }

        public SupportSlot( long partyID, DRData.DRDataPlayerUnitInstance playerUnitInstance, int slotRowNumber, int slotColumnNumber )
        {
            PartyID = partyID;
            PlayerUnitInstance = playerUnitInstance;
            SlotRowNumber = slotRowNumber;
            SlotColumnNumber = slotColumnNumber;
        }
    }
}
