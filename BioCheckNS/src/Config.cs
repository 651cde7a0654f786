using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace BioCheckNS
{
    /// <summary>
    /// The plugin's settings, kept as JSON beside BioCheckNS.dll so the front and the office read
    /// the same file; loaded once into Instance.
    /// </summary>
    public class Config
    {
        private static readonly string FilePath = Path.Combine(
            Path.GetDirectoryName(typeof(Config).Assembly.Location), "BioCheckConfig.json");

        public static Config Instance { get; } = Load();

        public bool Configurated { get; set; }

        public string ServerURI { get; set; } = "";

        public string ServerLogin { get; set; } = "";

        /// <summary>
        /// The password, or its SHA-1 once Hash is set.
        /// </summary>
        public string ServerPass { get; set; } = "";

        public bool Hash { get; set; }

        public List<Guid> FastUsers { get; set; } = new List<Guid>();

        /// <summary>
        /// Roles that may not log in by fingerprint.
        /// </summary>
        public List<Guid> FastOpenRoleFilter { get; set; } = new List<Guid>();

        /// <summary>
        /// Roles that must confirm attendance every ТаймерНеактивности minutes.
        /// </summary>
        public List<Guid> ControlRoleFilter { get; set; } = new List<Guid>();

        public int ТаймерНеактивности { get; set; } = 15;

        public bool GuestEnable { get; set; }

        /// <summary>
        /// Null means no limit.
        /// </summary>
        public int? MaxFingerprintsPerEmployee { get; set; }

        private static Config Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    return JsonConvert.DeserializeObject<Config>(File.ReadAllText(FilePath),
                        new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace }) ?? new Config();
                }
            }
            catch (Exception ex)
            {
                Plugin.Log_Error("Настройки не прочитаны: " + ex.Message);
            }
            return new Config();
        }

        public void Save()
        {
            lock (this)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        /// <summary>
        /// True while the plugin is deactivated, and then tells the user so.
        /// </summary>
        public static bool Chek_Enable()
        {
            if (!BioCheck.Deactivated)
            {
                return false;
            }

            Plugin.Log_Mess_Warn("Плагин BioCheck деактивирован", "Plugin BioCheck is deactivated");
            return true;
        }
    }
}
