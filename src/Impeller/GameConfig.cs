using System.IO;
using System.Xml.Serialization;

namespace Impeller
{
    /// <summary>
    /// The player's settings, kept as XML at GameHost.SettingsPath. Public, as XmlSerializer needs it.
    /// </summary>
    public sealed class GameConfig
    {
        public Vector2i Resolution = GameHost.DesignResolution;
        public bool Fullscreen = false;
        public bool KeepAspect = true;
        public bool DesktopFullscreen = true;
        public bool CompatibilityMode = false;
        /// <summary>From 0 (silent) to 1.</summary>
        public float Volume = 1f;
        public int ShaderQuality = 0;
        /// <summary>Comma-separated debug switches; see Diagnostics.</summary>
        public string DebugOptions = "";

        /// <summary>
        /// Reads the settings file; with no file, the defaults.
        /// </summary>
        public static GameConfig Load(string path)
        {
            if (!File.Exists(path)) { return new GameConfig(); }
            using (FileStream stream = File.OpenRead(path))
            {
                return (GameConfig)new XmlSerializer(typeof(GameConfig)).Deserialize(stream);
            }
        }
    }
}
