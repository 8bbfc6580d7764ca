/*
 * Runs the mod's daily garrison work on each campaign day tick. Depending on the settings, it adds
 * recruits, grants EXP and recruits prisoners. It then adds the food bonus to every settlement
 * that GarrisonSettlements.All returns.
 */
using ImprovedGarrisons.Configuration;
using ImprovedGarrisons.Recruitment;
using ImprovedGarrisons.Upgrade;
using TaleWorlds.CampaignSystem;

namespace ImprovedGarrisons
{
    class GarrisonDailyBehaviour : CampaignBehaviorBase
    {

        /// <summary>
        /// The ref parameters are only copied into fields, so these logic objects are shared with
        /// the caller.
        /// </summary>
        public GarrisonDailyBehaviour(ref GarrisonRecruitmentLogic sLogic, ref GarrisonUpgradeLogic uLogic)
        {
            this.spawnLogic = sLogic;
            this.upgradeLogic = uLogic;
        }
        public override void RegisterEvents()
        {
            // A non-serialized listener is not stored in the save, so it is attached again each
            // time the campaign calls RegisterEvents.
            CampaignEvents.DailyTickEvent.AddNonSerializedListener(this, this.DailyBehavior);
        }

        /// <summary>
        /// Left empty, so this behaviour writes nothing to the save file.
        /// </summary>
        public override void SyncData(IDataStore dataStore)
        {

        }

        private void DailyBehavior()
        {
            if (Settings.Instance.EnableRecruitment())
            {
                this.spawnLogic.SpawnBasicUnitInAllGarrisons(Settings.Instance.GetSpawnAmount());
            }
            
            if (Settings.Instance.EnableAutoUpgrade())
            {
                this.upgradeLogic.UpgradeRandomGarrinsonUnitInAllTowns(Settings.Instance.GetUpgradeAmount());
            }

            if (Settings.Instance.EnablePrisonerRecruitment())
            {
                this.spawnLogic.TryRecruitAllPrisoners();
            }

            // The food bonus is not gated by any setting. For example, a bonus of 5 turns stocks
            // of 20 into 25, and a bonus of 0 leaves them unchanged.
            foreach (Settlement settlement in GarrisonSettlements.All())
            {
                settlement.Town.FoodStocks += Settings.Instance.GetExtraDailyFoodBonus();
            }
        }

        private readonly GarrisonRecruitmentLogic spawnLogic;
        private readonly GarrisonUpgradeLogic upgradeLogic;
    }
}
