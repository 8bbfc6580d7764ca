// Stand-in for the game's TaleWorlds.CampaignSystem, not the game: it keeps the world's state and
// counts for the mod and the example, and holds no game rules.
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;

namespace TaleWorlds.CampaignSystem
{
    public class Campaign : GameType
    {
        public static Campaign Current { get; private set; }

        public GameModels Models { get; } = new GameModels();

        /// <summary>
        /// The game's part of starting a campaign with one module: clears the listeners of an
        /// earlier start, loads the module, hands it the game and starter, then registers the
        /// behaviours it added.
        /// </summary>
        public static void Start(MBSubModuleBase module)
        {
            CampaignEvents.DailyTickEvent.ClearListeners();
            Current = new Campaign();
            CampaignGameStarter starter = new CampaignGameStarter();
            module.OnSubModuleLoad();
            module.OnGameStart(new Game(Current), starter);
            foreach (CampaignBehaviorBase behavior in starter.Behaviors)
            {
                behavior.RegisterEvents();
            }
        }
    }

    public class GameModels
    {
        public PrisonerRecruitmentCalculationModel PrisonerRecruitmentCalculationModel { get; } = new PrisonerRecruitmentCalculationModel();
    }

    public class PrisonerRecruitmentCalculationModel
    {
        public int GetConformityNeededToRecruitPrisoner(CharacterObject character) => character.ConformityNeededToRecruit;
    }

    public class CampaignGameStarter : IGameStarter
    {
        public void AddBehavior(CampaignBehaviorBase campaignBehavior)
        {
            this.Behaviors.Add(campaignBehavior);
        }

        internal List<CampaignBehaviorBase> Behaviors { get; } = new List<CampaignBehaviorBase>();
    }

    public interface IDataStore
    {
    }

    public abstract class CampaignBehaviorBase
    {
        public abstract void RegisterEvents();

        public abstract void SyncData(IDataStore dataStore);
    }

    public static class CampaignEvents
    {
        public static MbEvent DailyTickEvent { get; } = new MbEvent();
    }

    public class MbEvent
    {
        public void AddNonSerializedListener(object owner, Action action)
        {
            this.listeners.Add(action);
        }

        /// <summary>
        /// The host's part: fires the event, as the game does once a day for the daily tick.
        /// </summary>
        public void Invoke()
        {
            foreach (Action action in this.listeners)
            {
                action();
            }
        }

        internal void ClearListeners()
        {
            this.listeners.Clear();
        }

        private readonly List<Action> listeners = new List<Action>();
    }

    public class CharacterObject
    {
        public TextObject Name { get; set; }

        public bool IsHero { get; set; }

        /// <summary>
        /// Set by whoever builds the world; the game works it out from the troop.
        /// </summary>
        public int ConformityNeededToRecruit { get; set; }
    }

    public class CultureObject
    {
        public CharacterObject BasicTroop { get; set; }
    }

    public class Clan
    {
        public static Clan PlayerClan { get; set; }

        public TextObject Name { get; set; }
    }

    /// <summary>
    /// Troops with their number and experience, an entry a troop; an entry that reaches zero men
    /// is dropped.
    /// </summary>
    public class TroopRoster
    {
        public int Count => this.elements.Count;

        public int TotalManCount => this.elements.Sum(element => element.Number);

        public CharacterObject GetCharacterAtIndex(int index) => this.elements[index].Character;

        public int GetElementNumber(int index) => this.elements[index].Number;

        public int GetElementXp(int index) => this.elements[index].Xp;

        public void AddXpToTroopAtIndex(int xpAmount, int index)
        {
            this.elements[index].Xp += xpAmount;
        }

        public void AddToCounts(CharacterObject character, int count)
        {
            Element element = this.elements.Find(e => e.Character == character);
            if (element == null)
            {
                element = new Element { Character = character };
                this.elements.Add(element);
            }
            element.Number += count;
            if (element.Number <= 0)
            {
                this.elements.Remove(element);
            }
        }

        private class Element
        {
            public CharacterObject Character;
            public int Number;
            public int Xp;
        }

        private readonly List<Element> elements = new List<Element>();
    }

    public class PartyBase
    {
        public TroopRoster PrisonRoster { get; } = new TroopRoster();
    }

    public class MobileParty
    {
        public TroopRoster MemberRoster { get; } = new TroopRoster();
    }

    public class Town
    {
        public MobileParty GarrisonParty { get; set; }

        public float FoodStocks { get; set; }
    }

    public class Settlement
    {
        public static List<Settlement> All { get; } = new List<Settlement>();

        public TextObject Name { get; set; }

        public Town Town { get; set; }

        public Clan OwnerClan { get; set; }

        public CultureObject Culture { get; set; }

        public PartyBase Party { get; } = new PartyBase();
    }
}
