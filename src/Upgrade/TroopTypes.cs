namespace ImprovedGarrisons.Upgrade
{
    public class TroopTypes
    {
        /// <summary>
        /// The kinds of troop; saved as a list by GarrisonSettingsSaveableTypeDefiner.
        /// </summary>
        public enum Type
        {
            Infantry,
            Ranged,
            Cavalry,
            HorseArcher
        }
    }
}
