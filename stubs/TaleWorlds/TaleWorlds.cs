// Stand-in for the game's TaleWorlds assemblies, not the game: only the members that the mod and
// the example call. The campaign's own types are in CampaignSystem.cs.
using System;
using System.Collections.Generic;
using TaleWorlds.Core;

namespace TaleWorlds.Core
{
    public abstract class GameType
    {
    }

    public interface IGameStarter
    {
    }

    public class Game
    {
        internal Game(GameType gameType)
        {
            this.GameType = gameType;
        }

        public GameType GameType { get; }
    }
}

namespace TaleWorlds.Localization
{
    public class TextObject
    {
        public TextObject(string value)
        {
            this.value = value;
        }

        public override string ToString() => this.value;

        private readonly string value;
    }
}

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnSubModuleLoad()
        {
        }

        protected internal virtual void OnGameStart(Game game, IGameStarter gameStarterObject)
        {
        }
    }
}

namespace TaleWorlds.SaveSystem
{
    /// <summary>
    /// Records the types a definer adds, for the host's part to read; saves nothing.
    /// </summary>
    public abstract class SaveableTypeDefiner
    {
        protected SaveableTypeDefiner(int saveBaseId)
        {
            this.SaveBaseId = saveBaseId;
        }

        public int SaveBaseId { get; }

        public Dictionary<Type, int> ClassIds { get; } = new Dictionary<Type, int>();

        public List<Type> ContainerTypes { get; } = new List<Type>();

        /// <summary>
        /// The save system's part: asks the definer for its class and container types.
        /// </summary>
        public void Define()
        {
            this.DefineClassTypes();
            this.DefineContainerDefinitions();
        }

        protected virtual void DefineClassTypes()
        {
        }

        protected virtual void DefineContainerDefinitions()
        {
        }

        protected void AddClassDefinition(Type type, int saveId)
        {
            this.ClassIds.Add(type, saveId);
        }

        protected void ConstructContainerDefinition(Type type)
        {
            this.ContainerTypes.Add(type);
        }
    }
}
