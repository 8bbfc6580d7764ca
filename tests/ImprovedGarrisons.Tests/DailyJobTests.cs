/*
 * Runs the example's world through the module's daily tick and checks the player's town and the AI
 * town: recruits up to the threshold, garrison experience, extra food, AI settlements left alone,
 * and prisoners joining by conformity while the hero stays.
 */
using Example;
using ImprovedGarrisons.Configuration;
using TaleWorlds.CampaignSystem;
using Xunit;

// The game's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImprovedGarrisons.Tests
{
    /// <summary>
    /// The example's world, started as the example starts it, with the default settings: the
    /// player's town holds 97 recruits, two looters who need 3 conformity each and a captured lord.
    /// </summary>
    public class DailyJobTests
    {
        /// <summary>
        /// Each test rebuilds the world and restarts the campaign; Start clears the listeners of
        /// earlier tests, so each tick runs only this start's behaviours.
        /// </summary>
        public DailyJobTests()
        {
            Program.BuildWorld();
            Program.StartModule();
            // BuildWorld adds the player's town first.
            this.playerTown = Settlement.All[0];
            this.playerGarrison = this.playerTown.Town.GarrisonParty.MemberRoster;
        }

        [Fact]
        public void StartedModuleChangesThePlayersGarrisonOnTheDailyTick()
        {
            CampaignEvents.DailyTickEvent.Invoke();

            Assert.Equal(97 + Settings.Instance.GetSpawnAmount(), this.playerGarrison.TotalManCount);
            // On the first day the garrison still has only the recruit entry, so the randomly
            // chosen entry must be index 0.
            Assert.Equal(Settings.Instance.GetUpgradeAmount(), this.playerGarrison.GetElementXp(0));
            Assert.Equal(50 + Settings.Instance.GetExtraDailyFoodBonus(), this.playerTown.Town.FoodStocks);
        }

        [Fact]
        public void RecruitmentStopsAtTheThreshold()
        {
            CampaignEvents.DailyTickEvent.Invoke();
            CampaignEvents.DailyTickEvent.Invoke();
            // Two ticks bring the recruits exactly to the threshold; later ticks add none, as the
            // room left is then zero or below.
            Assert.Equal(Settings.Instance.GetTreshold(), this.playerGarrison.GetElementNumber(0));

            CampaignEvents.DailyTickEvent.Invoke();
            Assert.Equal(Settings.Instance.GetTreshold(), this.playerGarrison.GetElementNumber(0));
        }

        [Fact]
        public void AiGarrisonIsLeftAloneWhileOnlyPlayerGarrison()
        {
            Settlement aiTown = Settlement.All[1];
            CampaignEvents.DailyTickEvent.Invoke();

            Assert.Equal(40, aiTown.Town.GarrisonParty.MemberRoster.TotalManCount);
            Assert.Equal(0, aiTown.Town.GarrisonParty.MemberRoster.GetElementXp(0));
            // The AI town's looters gain no conformity either.
            Assert.Equal(0, aiTown.Party.PrisonRoster.GetElementXp(0));
            Assert.Equal(50, aiTown.Town.FoodStocks);
        }

        [Fact]
        public void PrisonersJoinOnceTheirConformityIsReachedAndHeroesStay()
        {
            TroopRoster prisoners = this.playerTown.Party.PrisonRoster;
            CampaignEvents.DailyTickEvent.Invoke();
            Assert.Equal(3, prisoners.TotalManCount);

            CampaignEvents.DailyTickEvent.Invoke();
            // For example, at one conformity per man a day the looters reach 4 on day two; one
            // joins at a cost of 3, leaving 1 on the remaining looter.
            Assert.Equal(2, prisoners.TotalManCount);
            Assert.Equal(1, prisoners.GetElementXp(0));

            CampaignEvents.DailyTickEvent.Invoke();
            CampaignEvents.DailyTickEvent.Invoke();
            Assert.Equal(1, prisoners.TotalManCount);
            Assert.True(prisoners.GetCharacterAtIndex(0).IsHero);
            // Index 1 is the looter entry, opened behind the recruits when the first looter
            // joined; the second joins on day four.
            Assert.Equal(2, this.playerGarrison.GetElementNumber(1));
        }

        private readonly Settlement playerTown;
        private readonly TroopRoster playerGarrison;
    }
}
