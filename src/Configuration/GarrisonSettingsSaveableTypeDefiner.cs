/*
 * Registers this mod's saved data with the game's save system under the base id given to the base
 * constructor: GarrisonSettings as a class with local id 1, and the troop-type list and
 * town-to-settings dictionary as containers.
 */
using System;
using System.Collections.Generic;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.SaveSystem;

namespace ImprovedGarrisons.Configuration
{
	public class GarrisonSettingsSaveableTypeDefiner : SaveableTypeDefiner
	{
		public GarrisonSettingsSaveableTypeDefiner() : base(62589785) { }

		protected override void DefineClassTypes()
		{
			AddClassDefinition(typeof(GarrisonSettings), 1);
		}

		protected override void DefineContainerDefinitions()
		{
			ConstructContainerDefinition(typeof(List<Upgrade.TroopTypes.Type>));
			ConstructContainerDefinition(typeof(Dictionary<Town, GarrisonSettings>));
		}
	}
}
