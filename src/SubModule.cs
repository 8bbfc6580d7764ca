using ImprovedGarrisons.Recruitment;
using ImprovedGarrisons.Upgrade;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;

namespace ImprovedGarrisons
{
    /// <summary>
    /// The module's entry point, named in SubModule.xml: on a campaign it adds the daily garrison
    /// behaviour.
    /// </summary>
    public class SubModule : MBSubModuleBase
    {
        protected override void OnGameStart(Game game, IGameStarter gameStarterObject)
        {
            if (game.GameType is Campaign)
            {
                GarrisonRecruitmentLogic recruitmentLogic = new GarrisonRecruitmentLogic();
                GarrisonUpgradeLogic upgradeLogic = new GarrisonUpgradeLogic();
                ((CampaignGameStarter)gameStarterObject).AddBehavior(new GarrisonDailyBehaviour(ref recruitmentLogic, ref upgradeLogic));
            }
        }
    }
}
