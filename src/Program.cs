/*
 * Starts the application: it enables visual styles, builds the shared AppContext from the
 * configuration file path, and runs the licence gate before any main form exists. If the gate
 * refuses, Main returns and the process ends. Otherwise UI-thread exceptions are logged and shown
 * through the same context while MainForm runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

internal static class Caches
{
}

internal static class Program
{
    private const int UsageLimit = 30;
    private const string KeyFileName = "securitykey.txt";
    private const string CounterFileName = "usage.cnt";
    private const string UpdateFolder = "client";

    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        AppContext context = new AppContext(new AppSettings(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
        if (!PassesLicenceGate(context))
        {
            return;
        }
        // Attached before Application.Run so exceptions on the UI message loop are logged and
        // shown.
        Application.ThreadException += (sender, e) =>
        {
            context.LogError(e.Exception.ToString());
            context.ShowMessage(e.Exception.Message);
        };
        Application.Run(new MainForm(context));
    }

    /// <summary>
    /// Counts the start against the usage limit, then checks the key file's version and expiry
    /// (yyyyMMdd; an unreadable date counts as expired) and the update date. A refusal is shown and
    /// gives false.
    /// </summary>
    internal static bool PassesLicenceGate(AppContext context)
    {
        string keyFile = context.of() + KeyFileName;
        string[] lines = File.Exists(keyFile) ? File.ReadAllLines(keyFile) : new string[0];
        string key = lines.Length > 0 ? lines[0] : string.Empty;
        // Charged on every start before any key check, even without a key file.
        if (!ValidationHelpers.IncrementUsageCounter(key, context.of() + CounterFileName, UsageLimit))
        {
            return false;
        }
        string message;
        if (File.Exists(keyFile))
        {
            DateTime expiry;
            // The result is ignored; on failure expiry keeps DateTime.MinValue.
            DateTime.TryParseExact(lines.Length > 2 ? lines[2] : string.Empty, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry);
            // Short-circuits, so a failed hash check skips the expiry check and message carries
            // the hash result.
            if (!ValidationHelpers.VerifyFileHash(key, lines.Length > 1 ? lines[1] : string.Empty, out message)
                || !ValidationHelpers.CheckExpiry(expiry, DateTime.Now, out message))
            {
                context.ShowMessage(message);
                return false;
            }
        }
        if (!ValidationHelpers.CheckDateFile(DateTime.Now, UpdateFolder, out message))
        {
            context.ShowMessage(message);
            return false;
        }
        return true;
    }
}
