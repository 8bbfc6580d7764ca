using ImprovedGarrisons.Configuration;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.CampaignSystem;

namespace ImprovedGarrisons
{
    /// <summary>
    /// The one rule for which settlements the daily garrison jobs touch.
    /// </summary>
    static class GarrisonSettlements
    {
        /// <summary>
        /// Every town and castle whose town has a garrison party; only the player clan's when
        /// OnlyHeroGarrisons is set.
        /// </summary>
        public static IEnumerable<Settlement> All()
        {
            return Settlement.All.Where(settlement => settlement.Town != null && settlement.Town.GarrisonParty != null
                && (!Settings.Instance.OnlyHeroGarrisons() || settlement.OwnerClan == Clan.PlayerClan));
        }
    }
}
