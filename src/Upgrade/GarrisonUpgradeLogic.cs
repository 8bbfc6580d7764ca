using System;
using TaleWorlds.CampaignSystem;

namespace ImprovedGarrisons.Upgrade
{
    public class GarrisonUpgradeLogic
    {
        /// <summary>
        /// One troop entry of each garrison, chosen at random, gains amount experience; the game
        /// upgrades the troops whose experience suffices.
        /// </summary>
        public void UpgradeRandomGarrinsonUnitInAllTowns(int amount)
        {
            foreach (Settlement settlement in GarrisonSettlements.All())
            {
                TroopRoster garrison = settlement.Town.GarrisonParty.MemberRoster;
                if (garrison.Count > 0)
                {
                    garrison.AddXpToTroopAtIndex(amount, this.random.Next(garrison.Count));
                }
            }
        }

        private readonly Random random = new Random();
    }
}
