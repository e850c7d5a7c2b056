/*
 * Defines the reward kinds a player can receive: an abstract DRReward that carries the reward type
 * and amount, and one subclass per kind that wraps the matching data object. Each subclass fixes
 * its ERewardType in the constructor and forwards Name and ImageIconPath to the wrapped object, so
 * callers can show any reward through the base class. ToString gives a one-line summary of type,
 * ID and amount.
 */
using System;
using System.Text;

namespace DRData
{
    /// <summary>
    /// Type and Amount are fixed at construction; subclasses supply the display name and the icon
    /// path.
    /// </summary>
    public abstract class DRReward
    {
        public DRReward(ERewardType type, int amount)
        {
            this.Type = type;
            this.Amount = amount;
        }

        /// <summary>
        /// Private setters: both values stay as the constructor set them.
        /// </summary>
        public ERewardType Type { get; private set; }
        public int Amount { get; private set; }

        /// <summary>
        /// Each subclass returns the StringBuilder property of its wrapped object.
        /// </summary>
        public abstract StringBuilder ImageIconPath { get; }
        public abstract string Name { get; }
    }

    public class DRRewardItem : DRReward
    {
        public DRRewardItem(DRDataItem item, int amount)
            : base(ERewardType.Item, amount)
        {
            this.Item = item;
        }

        public DRDataItem Item {get; private set;}

        public override StringBuilder ImageIconPath
        {
            get { return Item.ImageIconPath; }
        }

        public override string Name 
        {
            get { return Item.Name; }
        }

        /// <summary>
        /// Adds the item's own Type in parentheses after its ID, unlike the other reward summaries.
        /// </summary>
        public override string ToString()
        {
            return String.Format("type:{0},id:{1}({2}),amount:{3}", Type, Item.ID, Item.Type, Amount);
        }
    }

    public class DRRewardTicket : DRReward
    {
        public DRRewardTicket(DRDataTicket ticket, int amount)
            : base(ERewardType.Ticket, amount)
        {
            this.Ticket = ticket;
        }

        public DRDataTicket Ticket {get; private set;}

        public override StringBuilder ImageIconPath
        {
            get { return Ticket.ImageIconPath; }
        }

        public override string Name 
        {
            get { return Ticket.Name; }
        }

        public override string  ToString ()
        {
            // Example: a ticket reward with ticket ID 12 and amount 3 prints
            // type:Ticket,id:12,amount:3.
            return String.Format ("type:{0},id:{1},amount:{2}", Type, Ticket.ID, Amount);
        }
    }

    public class DRRewardUnit : DRReward
    {
        public DRRewardUnit(DRDataPlayerUnitBase unit, int amount)
            : base(ERewardType.Unit, amount)
        {
            this.Unit = unit;
        }

        public DRDataPlayerUnitBase Unit { get; protected set; }

        /// <summary>
        /// Units use the face image path, not an icon path.
        /// </summary>
        public override StringBuilder ImageIconPath
        {
            get { return Unit.ImageFacePath; }
        }

        public override string Name 
        {
            get { return Unit.Name; }
        }

        public override string ToString()
        {
            return String.Format("type:{0},id:{1},amount:{2}", Type, Unit.ID, Amount);
        }
    }

    public class DRRewardDopedUnit : DRRewardUnit
    {
        private DRDataDopedUnit _dopedUnit;

        /// <summary>
        /// dopedUnit.Unit is read before the body runs, so dopedUnit must not be null. The reward
        /// then reports type Unit and shows the underlying unit's name and face image.
        /// </summary>
        public DRRewardDopedUnit(DRDataDopedUnit dopedUnit, int amount)
            : base(dopedUnit.Unit, amount)
        {
            _dopedUnit = dopedUnit;
        }

        public override string ToString() {
            // Prints the underlying unit ID followed by the doped unit ID in parentheses.
            return String.Format("type:{0},id:{1}({2}),amount:{3}", Type, Unit.ID, _dopedUnit.ID, Amount);
        }
    }

    public class DRRewardEquipment : DRReward
    {
        public DRRewardEquipment(DRDataEquipment equipment, int amount)
            : base(ERewardType.Equipment, amount)
        {
            this.Equipment = equipment;
        }

        public DRDataEquipment Equipment { get; protected set; }

        public override StringBuilder ImageIconPath
        {
            get { return Equipment.ImageIconPath; }
        }

        public override string Name 
        {
            // Equipment exposes its name as EquipmentName rather than Name.
            get { return Equipment.EquipmentName; }
        }

        public override string ToString()
        {
            return String.Format("type:{0},id:{1},amount:{2}", Type, Equipment.ID, Amount);
        }
    }

	public class DRRewardBattleItem : DRReward
    {
        public DRRewardBattleItem(DRDataBattleItem battleItem, int amount)
            : base(ERewardType.BattleItem, amount)
        {
            this.BattleItem = battleItem;
        }

        public DRDataBattleItem BattleItem { get; protected set; }

        public override string Name
        {
            get { return BattleItem.Name; }
        }

        public override StringBuilder ImageIconPath
        {
            get { return BattleItem.ImageIconPath; }
        }
        
        public override string ToString()
        {
            return String.Format("type:{0},id:{1},amount:{2}", Type, BattleItem.ID, Amount);
        }
    }

    public class DRRewardBattleItemMaterial : DRReward
    {
        public DRRewardBattleItemMaterial(DRDataBattleItemMaterial battleItemMaterial, int amount)
            : base(ERewardType.BattleItemMaterial, amount)
        {
            this.BattleItemMaterial = battleItemMaterial;
        }

        public DRDataBattleItemMaterial BattleItemMaterial { get; protected set; }

        public override string Name
        {
            get { return BattleItemMaterial.Name; }
        }

        public override StringBuilder ImageIconPath
        {
            get { return BattleItemMaterial.ImageIconPath; }
        }

        public override string ToString()
        {
            return String.Format("type:{0},id:{1},amount:{2}", Type, BattleItemMaterial.ID, Amount);
        }
    }

    public class DRRewardBattleItemRecipe : DRReward
    {
        public DRRewardBattleItemRecipe(DRDataBattleItemRecipe battleItemRecipe, int amount)
            : base(ERewardType.BattleItemRecipe, amount)
        {
            this.BattleItemRecipe = battleItemRecipe;
        }

        public DRDataBattleItemRecipe BattleItemRecipe { get; protected set; }

        public override string Name
        {
            get { return BattleItemRecipe.Name; }
        }

        public override StringBuilder ImageIconPath
        {
            get { return BattleItemRecipe.ImageIconPath; }
        }

        public override string ToString()
        {
            return String.Format("type:{0},id:{1},amount:{2}", Type, BattleItemRecipe.ID, Amount);
        }
    }
}
