using System;
using System.IO;
using System.Xml.Serialization;

namespace ImprovedGarrisons.Configuration
{
    public class ConfigManager
    {
        // > Singleton Implementation
        static ConfigManager _instance = null;
        public static ConfigManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigManager();
                }
                return _instance;
            }
        }

        // The settings file lies beside the mod's DLL, in the game's module folder and here alike.
        private ConfigManager()
        {
            this.LoadConfig(Path.Combine(Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location), "ImprovedGarrisonsConfig.xml"));
        }

        public Config Config { get; private set; }

        /// <summary>
        /// Reads the settings file at path, or writes the defaults there when it is missing. A file
        /// that can't be read is logged and left as it is, and the defaults are used.
        /// </summary>
        public void LoadConfig(string path)
        {
            this.errorLogPath = Path.Combine(Path.GetDirectoryName(path), "ImprovedGarrisonsErrors.log");
            this.Config = new Config();
            if (!File.Exists(path))
            {
                this.Config.SerializeObject(path);
                return;
            }
            try
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    this.Config = (Config)new XmlSerializer(typeof(Config)).Deserialize(reader);
                }
            }
            catch (InvalidOperationException ex)
            {
                this.WriteErrorLogEntry("Could not read " + path + ", the defaults are used: " + (ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Appends one time-stamped line to the error log beside the settings file.
        /// </summary>
        public void WriteErrorLogEntry(string message)
        {
            File.AppendAllText(this.errorLogPath, DateTime.UtcNow.ToString("u") + " " + message + Environment.NewLine);
        }

        private string errorLogPath;
    }
}
