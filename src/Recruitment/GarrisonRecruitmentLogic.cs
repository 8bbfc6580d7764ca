using ImprovedGarrisons.Configuration;
using System;
using TaleWorlds.CampaignSystem;

namespace ImprovedGarrisons.Recruitment
{
    public class GarrisonRecruitmentLogic
    {
        /// <summary>
        /// Adds amount men of the culture's basic troop to each garrison, never past the threshold.
        /// </summary>
        public void SpawnBasicUnitInAllGarrisons(int amount)
        {
            foreach (Settlement settlement in GarrisonSettlements.All())
            {
                TroopRoster garrison = settlement.Town.GarrisonParty.MemberRoster;
                int spawnAmount = Math.Min(amount, Settings.Instance.GetTreshold() - garrison.TotalManCount);
                if (spawnAmount > 0)
                {
                    garrison.AddToCounts(settlement.Culture.BasicTroop, spawnAmount);
                }
            }
        }

        /// <summary>
        /// Prisoners who are no heroes gain conformity, kept as the experience of their prison
        /// roster entry; as many as their conformity pays for join the garrison.
        /// </summary>
        public void TryRecruitAllPrisoners()
        {
            foreach (Settlement settlement in GarrisonSettlements.All())
            {
                TroopRoster prisoners = settlement.Party.PrisonRoster;
                // Backwards, since an entry whose last men leave is dropped from the roster.
                for (int index = prisoners.Count - 1; index >= 0; index--)
                {
                    CharacterObject troop = prisoners.GetCharacterAtIndex(index);
                    if (troop.IsHero)
                    {
                        continue;
                    }
                    prisoners.AddXpToTroopAtIndex(Settings.Instance.GetConformityAmount() * prisoners.GetElementNumber(index), index);
                    int conformityNeeded = Campaign.Current.Models.PrisonerRecruitmentCalculationModel.GetConformityNeededToRecruitPrisoner(troop);
                    int recruitAmount = Math.Min(prisoners.GetElementNumber(index), prisoners.GetElementXp(index) / conformityNeeded);
                    if (recruitAmount > 0)
                    {
                        prisoners.AddXpToTroopAtIndex(-recruitAmount * conformityNeeded, index);
                        prisoners.AddToCounts(troop, -recruitAmount);
                        settlement.Town.GarrisonParty.MemberRoster.AddToCounts(troop, recruitAmount);
                    }
                }
            }
        }
    }
}
