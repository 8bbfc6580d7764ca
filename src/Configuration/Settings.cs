/*
 * Holds the mod's configuration values as a single shared instance. On first access it copies
 * every value from ConfigManager.Instance.Config into readonly fields, and later reads come from
 * that copy. Callers read each value through a getter method rather than a property.
 */
namespace ImprovedGarrisons.Configuration
{
    public class Settings
    {
        // > Singleton Implementation
        static Settings _instance = null;
        public static Settings Instance
        {
            get
            {
                // The instance is created lazily, so whatever ConfigManager holds at the first
                // read of Instance is what the rest of the session sees.
                if (_instance == null)
                {
                    _instance = new Settings();
                }
                return _instance;
            }
        }

        // Singleton constructor to assign config settings on generation
        private Settings()
        {
            // Values are copied once here, so editing the Config object after this point has no
            // effect on these settings.
            Config cfg = ConfigManager.Instance.Config;

            this.spawnAmount = cfg.RecruitmentAmount;
            this.threshold = cfg.MaximumRecruitmentThreshold;
            this.expAmount = cfg.DailyEXPAmount;
            this.onlyHeroGarrisons = cfg.OnlyPlayerGarrison;
            this.enableRecruitment = cfg.EnableWorldRecruitment;
            // Config names and field names differ: EnableExtraEXPGain becomes enableAutoUpgrade,
            // and OnlyPlayerGarrison becomes onlyHeroGarrisons.
            this.enableAutoUpgrade = cfg.EnableExtraEXPGain;
            this.extraFood = cfg.ExtraDailyFoodBonus;
            this.conformityGain = cfg.DailyPrisonerConformityAmount;
            this.enablePrisonerRecruitment = cfg.EnablePrisonerRecruitment;
        }

        public int GetSpawnAmount()
        {
            return this.spawnAmount;
        }

        /// <summary>
        /// Returns the DailyEXPAmount setting.
        /// </summary>
        public int GetUpgradeAmount()
        {
            return this.expAmount;
        }

        /// <summary>
        /// Returns MaximumRecruitmentThreshold, the garrison size at which automatic recruitment
        /// stops.
        /// </summary>
        public int GetTreshold()
        {
            return this.threshold;
        }

        public bool OnlyHeroGarrisons()
        {
            return this.onlyHeroGarrisons;
        }

        public bool EnableRecruitment()
        {
            return this.enableRecruitment;
        }

        public bool EnableAutoUpgrade()
        {
            return this.enableAutoUpgrade;
        }

        public int GetExtraDailyFoodBonus()
        {
            return this.extraFood;
        }
        public int GetConformityAmount()
        {
            return this.conformityGain;
        }
        public bool EnablePrisonerRecruitment()
        {
            return this.enablePrisonerRecruitment;
        }

        /// <summary>
        /// Assigned only in the private constructor, so these values never change after the
        /// singleton is built.
        /// </summary>
        readonly int spawnAmount;
        readonly int expAmount;
        readonly int threshold;
        readonly int extraFood;
        readonly int conformityGain;

        readonly bool onlyHeroGarrisons;
        readonly bool enableRecruitment;
        readonly bool enableAutoUpgrade;
        readonly bool enablePrisonerRecruitment;
    }
}
