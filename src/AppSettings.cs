using System.Configuration;
using System.IO;

/// <summary>
/// The program's settings file (appSettings of Client.exe.config). Folders and files in it are
/// relative to the file's own folder.
/// </summary>
internal sealed class AppSettings
{
    private readonly Configuration m_config;
    private readonly string m_folder;

    public AppSettings(string path)
    {
        ExeConfigurationFileMap map = new ExeConfigurationFileMap();
        map.ExeConfigFilename = path;
        this.m_config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        this.m_folder = Path.GetDirectoryName(Path.GetFullPath(path));
    }

    /// <summary>
    /// The value of a key, or an empty string when the file lacks it.
    /// </summary>
    public string Get(string key)
    {
        KeyValueConfigurationElement element = this.m_config.AppSettings.Settings[key];
        return element == null ? string.Empty : element.Value;
    }

    public void Set(string key, string value)
    {
        this.m_config.AppSettings.Settings.Remove(key);
        this.m_config.AppSettings.Settings.Add(key, value);
    }

    public string GetPath(string key)
    {
        return Path.GetFullPath(Path.Combine(this.m_folder, this.Get(key)));
    }

    /// <summary>
    /// A folder from the settings, ending in a separator so that a file name can follow it.
    /// </summary>
    public string GetFolder(string key)
    {
        return this.GetPath(key).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
    }

    public void Save()
    {
        this.m_config.Save(ConfigurationSaveMode.Modified);
    }

    /// <summary>
    /// Requests that one verification run may send.
    /// </summary>
    public int GetQueryLimit()
    {
        return int.Parse(this.Get("QueryLimit"));
    }

    public string GetLookupAddress()
    {
        return this.Get("LookupAddress");
    }

    public int apg()
    {
        return int.Parse(this.Get("apg"));
    }

    public bool aph()
    {
        return bool.Parse(this.Get("aph"));
    }

    public void ra(int value)
    {
        this.Set("apg", value.ToString());
    }

    public void ra(bool value)
    {
        this.Set("aph", value.ToString());
    }

    public string jt()
    {
        return this.Get("jt");
    }
}
