/*
 * NewContext writes a fresh config file into a unique temp folder and wraps it in an AppContext;
 * Sql, Field and Raise reach the database and private members. OnShown polls the open forms on a
 * Windows Forms timer, so a test can answer dialogs shown while one of its calls runs modally, and
 * CloseMessageBoxes builds on it, recording texts in the static Messages list that tests clear
 * before reading. HttpStub answers requests on a background thread until disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// A settings file and data folder of their own for each test, a way to answer the dialogs a job
/// opens, and a small HTTP listener on 127.0.0.1.
/// </summary>
internal static class TestSupport
{
    public static AppContext NewContext(params string[] overrides)
    {
        string folder = Path.Combine(Path.GetTempPath(), "client-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Dictionary<string, string> settings = new Dictionary<string, string>
        {
            { "DataFolder", "data" }, { "ProgramFolder", "program" }, { "ArchiveFolder", "archive" },
            { "DatabaseFile", "data/client.db" }, { "AddressFile", "data/address.xml" }, { "pn", "target" },
            { "pr", "server" }, { "ps", "catalog" }, { "jt", "title" }, { "LicenseType", "1" },
            { "LicenseKey", "key" }, { "LicenseEnabled", "false" }, { "LicenseSynced", "false" },
            { "QueryLimit", "100" }, { "apg", "500" }, { "aph", "false" }, { "LookupAddress", "http://127.0.0.1:1" },
        };
        // Overrides come as key then value: (LicenseEnabled, true) replaces the default false; an
        // odd count leaves the last key without a value and throws IndexOutOfRangeException.
        for (int i = 0; i < overrides.Length; i += 2)
        {
            settings[overrides[i]] = overrides[i + 1];
        }
        StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>");
        foreach (KeyValuePair<string, string> pair in settings)
        {
            xml.AppendFormat("<add key=\"{0}\" value=\"{1}\" />", pair.Key, pair.Value);
        }
        File.WriteAllText(Path.Combine(folder, "test.config"), xml.Append("</appSettings></configuration>").ToString());
        return new AppContext(new AppSettings(Path.Combine(folder, "test.config")));
    }

    public static string Folder(AppContext context)
    {
        // Trims the trailing separator so GetDirectoryName returns the parent: a/b/ would give
        // a/b, while a/b gives a.
        return Path.GetDirectoryName(context.of().TrimEnd(Path.DirectorySeparatorChar));
    }

    public static void Sql(AppContext context, string sql)
    {
        context.GetDatabase().GetClient().Execute(sql);
    }

    /// <summary>
    /// Runs act on each open form of type T once it shows, while the test's modal call runs; the
    /// texts of message boxes it closed are kept in Messages.
    /// </summary>
    public static System.Windows.Forms.Timer OnShown<T>(Action<T> act) where T : Form
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 50;
        // Ticks run on the UI thread only while it pumps messages, as during a modal dialog; the
        // caller disposes the returned timer to stop it.
        timer.Tick += (sender, e) =>
        {
            // Iterates a copy because act may close forms, changing Application.OpenForms; handled
            // makes each form be acted on only once.
            foreach (Form form in new List<Form>(GetOpenForms()))
            {
                if (form is T && form.Visible && !handled.Contains(form))
                {
                    handled.Add(form);
                    act((T)form);
                }
            }
        };
        timer.Start();
        return timer;
    }

    /// <summary>
    /// Shared by every timer OnShown starts.
    /// </summary>
    private static readonly List<Form> handled = new List<Form>();

    public static readonly List<string> Messages = new List<string>();

    /// <summary>
    /// Closes every message box that opens, keeping its text.
    /// </summary>
    public static System.Windows.Forms.Timer CloseMessageBoxes()
    {
        return OnShown<Form>(form =>
        {
            if (form.GetType().Name.Contains("MessageBox"))
            {
                // Reads the private msgbox_text field where the message box type has one, else
                // falls back to the window title.
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(text == null ? form.Text : (string)text.GetValue(form));
                form.Close();
            }
            else
            {
                // Other forms are taken out of handled again, so another OnShown timer running at
                // the same time still acts on them.
                handled.Remove(form);
            }
        });
    }

    private static IEnumerable<Form> GetOpenForms()
    {
        foreach (Form form in Application.OpenForms)
        {
            yield return form;
        }
    }

    public static object Field(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
    }

    public static void Raise(Control control, string method, EventArgs e)
    {
        // Looks the protected method up by name and by e's runtime type, then invokes it as the
        // control itself would.
        control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    /// <summary>
    /// Answers each HTTP request on 127.0.0.1 with answer(request target), until disposed; a null
    /// answer closes the connection unanswered.
    /// </summary>
    public sealed class HttpStub : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Address reads it back.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Requests = new List<string>();

        public HttpStub(Func<string, string> answer)
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    // Dispose stops the listener, making AcceptTcpClient throw; the catch then
                    // ends the thread quietly, and IsBackground keeps it from holding the process
                    // open.
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                            // The target is the second token of the request line, and behind a
                            // proxy it is the absolute URL; header lines are then skipped up to
                            // the blank line.
                            string target = reader.ReadLine().Split(' ')[1];
                            while (!string.IsNullOrEmpty(reader.ReadLine()))
                            {
                            }
                            lock (Requests)
                            {
                                Requests.Add(target);
                            }
                            string body = answer(target);
                            if (body == null)
                            {
                                // Leaving the using block closes the connection without a reply.
                                continue;
                            }
                            byte[] bytes = Encoding.UTF8.GetBytes(body);
                            // Content-Length is the UTF-8 byte count of the body, not its
                            // character count.
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public string Address
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
