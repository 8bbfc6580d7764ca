namespace ImprovedGarrisons.Configuration
{
    /// <summary>
    /// Saved by the game, as GarrisonSettingsSaveableTypeDefiner registers it.
    /// </summary>
    public class GarrisonSettings
    {
    }
}
