using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// What every job shares: the settings, the database, the folders, the error log and the cancel
/// flag. Made once by the start.
/// </summary>
internal sealed class AppContext
{
    private readonly AppSettings m_settings;
    private readonly ClientDatabase m_database;
    private bool m_cancelled;

    public AppContext(AppSettings settings)
    {
        this.m_settings = settings;
        Directory.CreateDirectory(this.of());
        Directory.CreateDirectory(this.oe());
        this.m_database = new ClientDatabase(settings);
    }

    public AppSettings GetSettings()
    {
        return this.m_settings;
    }

    public ClientDatabase GetDatabase()
    {
        return this.m_database;
    }

    /// <summary>
    /// Archive folder.
    /// </summary>
    public string oe()
    {
        return this.m_settings.GetFolder("ArchiveFolder");
    }

    /// <summary>
    /// Data folder, ending in a separator.
    /// </summary>
    public string of()
    {
        return this.m_settings.GetFolder("DataFolder");
    }

    /// <summary>
    /// Program folder, which holds the template file.
    /// </summary>
    public string od()
    {
        return this.m_settings.GetFolder("ProgramFolder");
    }

    /// <summary>
    /// 2 means no query quota.
    /// </summary>
    public int GetLicenseType()
    {
        return int.Parse(this.m_settings.Get("LicenseType"));
    }

    public void LogError(string message)
    {
        File.AppendAllText(this.of() + "error.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
    }

    public void ShowMessage(string message)
    {
        MessageBox.Show(message);
    }

    public void SetCancelled(bool value)
    {
        this.m_cancelled = value;
    }

    public bool IsCancelled()
    {
        return this.m_cancelled;
    }
}
