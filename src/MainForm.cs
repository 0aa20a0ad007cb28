using System;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// The main window: one link a job.
/// </summary>
internal sealed class MainForm : Form
{
    private readonly AppContext context;
    private readonly FlowLayoutPanel links = new FlowLayoutPanel();

    public MainForm(AppContext context)
    {
        this.context = context;
        this.links.Dock = DockStyle.Fill;
        this.links.FlowDirection = FlowDirection.TopDown;
        this.Controls.Add(this.links);
        this.ClientSize = new System.Drawing.Size(360, 370);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Client";
        AddLink("Sync", "Create the configuration record", Sync);
        AddLink("Import", "Rebuild the collected data from the database", Import);
        AddLink("Verify", "Look up each address of the address file", Verify);
        AddLink("Data sets", "Choose a data set", () => new QueryResultTable(this.context).ShowEditDialog());
        AddLink("Settings", "Edit the display settings", EditSettings);
        AddLink("Archive", "Archive the collected data file and delete it", Archive);
    }

    private void AddLink(string text, string title, Action job)
    {
        LinkBar link = new LinkBar();
        link.SetLinkText(text);
        link.SetTitle(title);
        link.AddActivated((sender, e) =>
        {
            this.context.SetCancelled(false);
            job();
        });
        this.links.Controls.Add(link);
    }

    private void Tell(bool result)
    {
        this.context.ShowMessage(result ? "Done." : "Not done: see error.log in the data folder.");
    }

    private void Sync()
    {
        Tell(new RecordSyncer(this.context).Run(SyncStatus.New));
    }

    /// <summary>
    /// The import runs beside the dialog, so that its link can cancel it; only a completed import
    /// replaces the collected-data file.
    /// </summary>
    internal void Import()
    {
        DataStore store = new DataStore(this.context);
        if (store.FileExists() && !store.LoadFromFile())
        {
            Tell(false);
            return;
        }
        DataImporter importer = new DataImporter(this.context, new LicenseRecord(this.context.GetSettings()), store);
        bool imported = false;
        using (MessageDialog dialog = new MessageDialog(this.context))
        {
            dialog.Shown += async (sender, e) =>
            {
                try
                {
                    imported = await Task.Run(() => importer.Import());
                }
                catch (Exception ex)
                {
                    this.context.LogError(ex.ToString());
                }
                finally
                {
                    dialog.Close();
                }
            };
            dialog.SetMessage("Importing the collected data from the database...");
            dialog.ShowDialog(this);
        }
        Tell(imported && store.TouchAndSave(true));
    }

    /// <summary>
    /// The form saves after each lookup; the session is saved once more at the end, since results
    /// answered from the session's own cache are not saved by the form. Rows the form deleted once
    /// the query quota was exhausted are thereby removed from the address file too.
    /// </summary>
    internal void Verify()
    {
        VerificationState state = new VerificationState();
        DownloadSession session = new DownloadSession(this.context, state, this.context.GetSettings().GetPath("AddressFile"));
        using (VerificationForm form = new VerificationForm(state))
        {
            form.SetSession(session);
            form.ShowDialog(this);
        }
        session.Commit();
    }

    private void EditSettings()
    {
        using (SettingsForm2 form = new SettingsForm2())
        {
            form.SetSettings(this.context.GetSettings());
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                this.context.GetSettings().Save();
            }
        }
    }

    private void Archive()
    {
        using (ReminderForm form = new ReminderForm())
        {
            form.Message("Archive the collected data file and delete it?");
            if (form.ShowDialog(this) == DialogResult.Yes)
            {
                Tell(new DataStore(this.context).ArchiveAndDeleteFile());
            }
        }
    }
}
