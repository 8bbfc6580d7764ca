namespace ImprovedGarrisons.Configuration
{
    /// <summary>
    /// The options of the settings file, written and read by their names; WriteObject describes
    /// each one. The defaults turn every feature on.
    /// </summary>
    public class Config
    {
        public int RecruitmentAmount = 2;
        public int MaximumRecruitmentThreshold = 100;
        public int DailyEXPAmount = 50;
        public bool OnlyPlayerGarrison = true;
        public int ExtraDailyFoodBonus = 2;
        public bool EnableWorldRecruitment = true;
        public bool EnableExtraEXPGain = true;
        public bool EnablePrisonerRecruitment = true;
        public int DailyPrisonerConformityAmount = 1;
    }
}
