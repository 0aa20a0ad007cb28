using System;
using System.IO;

/// <summary>
/// The program's SQLite database, named in the settings. A new file gets schema.sql, which ships
/// beside the program.
/// </summary>
internal sealed class ClientDatabase
{
    private readonly AppSettings m_settings;
    private readonly ServiceCall m_client;

    public ClientDatabase(AppSettings settings)
    {
        this.m_settings = settings;
        string path = settings.GetPath("DatabaseFile");
        bool isNew = !File.Exists(path);
        this.m_client = new ServiceCall("Data Source=" + path);
        if (isNew)
        {
            this.m_client.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }
    }

    public ServiceCall GetClient()
    {
        return this.m_client;
    }

    /// <summary>
    /// Folder the template file is copied to.
    /// </summary>
    public string pn()
    {
        return this.m_settings.GetFolder("pn");
    }

    public string pr()
    {
        return this.m_settings.Get("pr");
    }

    public string ps()
    {
        return this.m_settings.Get("ps");
    }
}
