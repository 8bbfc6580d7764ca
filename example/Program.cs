/*
 * Runs the mod outside the game: builds a three-settlement world, loads the module class that
 * SubModule.xml names from its DLL, starts a campaign with it, then fires the daily tick five
 * times. After each tick it prints every settlement's owner, garrison with summed experience,
 * prisoners and food, so the settings' effect shows day by day. The tests call BuildWorld and
 * StartModule to start from this same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;

namespace Example
{
    /// <summary>
    /// Does the game's part: loads the module its manifest names, starts a campaign on a small
    /// world and fires the daily tick, printing each settlement after each day.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("Settings file: " + Path.Combine(AppContext.BaseDirectory, "ImprovedGarrisonsConfig.xml"));
            // The world comes first; StartModule clears earlier daily-tick listeners and registers
            // the module's behaviours, which touch Settlement.All only when a tick fires.
            BuildWorld();
            StartModule();
            for (int day = 1; day <= 5; day++)
            {
                CampaignEvents.DailyTickEvent.Invoke();
                Console.WriteLine("Day " + day);
                foreach (Settlement settlement in Settlement.All)
                {
                    TroopRoster garrison = settlement.Town.GarrisonParty.MemberRoster;
                    int experience = Enumerable.Range(0, garrison.Count).Sum(garrison.GetElementXp);
                    Console.WriteLine($"  {settlement.Name}: owner {settlement.OwnerClan.Name}, garrison {Describe(garrison)} with {experience} experience, prisoners {Describe(settlement.Party.PrisonRoster)}, food {settlement.Town.FoodStocks}");
                }
            }
        }

        /// <summary>
        /// The player's town, with a garrison near the threshold and prisoners, one a hero; an AI
        /// town; an AI castle.
        /// </summary>
        public static void BuildWorld()
        {
            // Starting garrisons and daily recruits share this one BasicTroop object, and
            // AddToCounts matches entries by reference, so recruits join entry 0 instead of
            // opening a new entry.
            CultureObject culture = new CultureObject { BasicTroop = new CharacterObject { Name = new TextObject("Recruit") } };
            // The recruitment model returns this number; for example, at one conformity per man a
            // day the pair holds 2 after day one and 4 after day two, so one joins and 1 is left.
            CharacterObject looter = new CharacterObject { Name = new TextObject("Looter"), ConformityNeededToRecruit = 3 };
            CharacterObject lord = new CharacterObject { Name = new TextObject("Captured lord"), IsHero = true };
            // Set before the settlements, since GarrisonSettlements compares each owner with
            // Clan.PlayerClan.
            Clan.PlayerClan = new Clan { Name = new TextObject("Player clan") };
            Clan aiClan = new Clan { Name = new TextObject("AI clan") };
            // Settlement.All is static; clearing it lets BuildWorld run once per test without
            // piling up settlements.
            Settlement.All.Clear();
            // 97 men leave room for 3 below a threshold of 100, so at two a day recruitment
            // reaches it on the second day: 99, then 100.
            Settlement playerTown = AddSettlement("Player town", Clan.PlayerClan, culture, 97, 50);
            playerTown.Party.PrisonRoster.AddToCounts(looter, 2);
            playerTown.Party.PrisonRoster.AddToCounts(lord, 1);
            AddSettlement("AI town", aiClan, culture, 40, 50).Party.PrisonRoster.AddToCounts(looter, 2);
            AddSettlement("AI castle", aiClan, culture, 30, 20);
        }

        /// <summary>
        /// Creates the class that SubModule.xml names from its DLL and starts a campaign with it.
        /// </summary>
        public static void StartModule()
        {
            XElement subModule = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")).Descendants("SubModule").Single();
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, subModule.Element("DLLName").Attribute("value").Value));
            // The cast needs the named class to derive from MBSubModuleBase; Campaign.Start then
            // calls OnSubModuleLoad and OnGameStart and registers the behaviours the module added.
            Campaign.Start((MBSubModuleBase)assembly.CreateInstance(subModule.Element("SubModuleClassType").Attribute("value").Value));
        }

        private static string Describe(TroopRoster roster)
        {
            // Gives the total, then each entry as number and name, e.g. "99 (99 Recruit)"; an
            // empty roster gives "0 ()".
            return roster.TotalManCount + " (" + string.Join(", ", Enumerable.Range(0, roster.Count).Select(index => roster.GetElementNumber(index) + " " + roster.GetCharacterAtIndex(index).Name)) + ")";
        }

        private static Settlement AddSettlement(string name, Clan owner, CultureObject culture, int garrisonMen, float food)
        {
            Settlement settlement = new Settlement { Name = new TextObject(name), OwnerClan = owner, Culture = culture };
            // Only a settlement whose Town has a GarrisonParty is picked by
            // GarrisonSettlements.All.
            settlement.Town = new Town { GarrisonParty = new MobileParty(), FoodStocks = food };
            settlement.Town.GarrisonParty.MemberRoster.AddToCounts(culture.BasicTroop, garrisonMen);
            Settlement.All.Add(settlement);
            return settlement;
        }
    }
}
