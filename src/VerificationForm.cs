/*
 * A progress dialog that works through the session's rows, resolving each one from a cache lookup
 * or, failing that, from an asynchronous web request. The request's JSON reply is converted to XML
 * and written into the shared VerificationState. OnTimerTick advances through rows as long as
 * ProcessCurrentRow returns true. Once a request is started, the loop stops and
 * OnDownloadDataCompleted re-enables the timer after applying the result. A query counter is
 * loaded on Load, consumed per request and saved on close. Cancellation sets the context's
 * cancelled flag, which ends the dialog on the next tick.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;

internal sealed class VerificationForm : Form
{
		private DataRow currentRow;

		private VerificationState state;

		private WebClient webClient;

		/// <summary>
		/// queryLimit and queryCount are loaded, consumed and saved only when the license type is
		/// not 2.
		/// </summary>
		private int queryLimit = 0;

		private int queryCount = 0;

		private bool limitWarningShown = false;

		/// <summary>
		/// Starts at -1 so that the first increment selects row 0.
		/// </summary>
		private int rowIndex = -1;

		private IContainer components = null;

		private Panel mainPanel;

		private Panel titlePanel;

		private PictureBox titlePicture;

		private Timer timer;

		private Button cancelButton;

		private Label resultLabel;

		private ProgressBar progressBar;

		private Label statusLabel;

		private Label descriptionLabel;

		private HeaderLabel dottedLine;

		private DownloadSession session;

		/// <summary>
		/// The callback is created once but assigned to the process-wide ServicePointManager on
		/// every construction, so it governs every HTTPS connection in the process.
		/// </summary>
		private static RemoteCertificateValidationCallback certificateCallback = null;

		[DllImport("user32.dll")]
		public static extern bool SystemParametersInfo(uint p0, uint p1, uint p2, uint p3);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr p0);

		[DllImport("User32.dll")]
		private static extern bool ShowWindowAsync(IntPtr p0, int p1);

		public VerificationForm(VerificationState m_MyMainLib)
		{
			InitializeComponent();
			state = m_MyMainLib;
			webClient = new WebClient();
			// Reload makes every download bypass cached copies.
			RequestCachePolicy cachePolicy = new RequestCachePolicy(RequestCacheLevel.Reload);
			webClient.CachePolicy = cachePolicy;
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			if (certificateCallback == null)
			{
				certificateCallback = ValidateServerCertificate;
			}
			ServicePointManager.ServerCertificateValidationCallback = certificateCallback;
			webClient.DownloadDataCompleted += OnDownloadDataCompleted;
			webClient.DownloadProgressChanged += OnDownloadProgressChanged;
		}

		public DownloadSession GetSession()
		{
			return session;
		}

		public void SetSession(DownloadSession o)
		{
			session = o;
		}

		private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
		}

		private void BringToForeground()
		{
			try
			{
				// The two SystemParametersInfo calls bracket the foreground switch. Toggling
				// TopMost raises the window without leaving it topmost, and any failure is
				// ignored.
				SystemParametersInfo(8193u, 0u, 0u, 3u);
				ShowWindowAsync(Handle, 1);
				SetForegroundWindow(Handle);
				SystemParametersInfo(8193u, 200000u, 200000u, 3u);
				TopMost = true;
				TopMost = false;
			}
			catch
			{
			}
		}

		private void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			// A cancelled download restarts the timer; the next tick sees the cancelled flag set
			// by OnCancelClick and closes the dialog with Cancel.
			if (e.Cancelled)
			{
				timer.Enabled = true;
				return;
			}
			else
			{
				if (e.Error != null)
				{
					state.SetStatus(VerificationStatus.VerifyFailed);
					state.SetMessage(e.Error.Message);
					if (e.Error.InnerException != null)
					{
						VerificationState obj = state;
						obj.SetMessage(obj.GetMessage() + e.Error.InnerException.Message);
					}
					BringToForeground();
					GetSession().GetContext().LogError("エラー 所属検索:" + state.GetMessage());
					GetSession().GetContext().SetCancelled(true);
					DialogResult = DialogResult.Cancel;
					return;
				}
				// An empty body counts as handled: ParseResponse returns true with the status left
				// at VerifyFailed, and the row is still applied.
				if (!ParseResponse((e.Result.Length > 0) ? Encoding.UTF8.GetString(e.Result) : string.Empty))
				{
					GetSession().GetContext().SetCancelled(true);
					DialogResult = DialogResult.Cancel;
					return;
				}
			}
			GetSession().ApplyResult(currentRow);
			GetSession().Commit();
			timer.Enabled = true;
		}

		private bool ParseResponse(string response)
		{
			XmlNode xmlNode = null;
			XmlDocument xmlDocument = null;
			bool result = false;
			// Status and message start as a failure, so any path that finds nothing leaves a
			// failed lookup. Only the VERIFY_NG branch returns false; every other path, parse
			// exceptions included, returns true.
			state.SetStatus(VerificationStatus.VerifyFailed);
			state.SetMessage("照会できませんでした。");
			if (string.IsNullOrEmpty(response))
			{
				result = true;
				return result;
			}
			try
			{
				XmlDocument xmlDocument2 = JsonConvert.DeserializeXmlNode(response, "xml");
				xmlDocument = xmlDocument2;
				XmlElement documentElement = xmlDocument.DocumentElement;
				XmlElement xmlElement = documentElement;
				if (xmlElement != null)
				{
					XmlNode xmlNode2 = xmlElement.SelectSingleNode("status");
					xmlNode = xmlNode2;
					if (xmlNode == null)
					{
						string text = string.Empty;
						XmlNode xmlNode3 = xmlElement.SelectSingleNode("errorMessage");
						if (xmlNode3 != null)
						{
							text = xmlNode3.InnerText;
						}
						// Any other errorMessage, or none at all, keeps the default failure.
						switch (text.ToUpper())
						{
						case "NO_DATA":
							state.SetStatus(VerificationStatus.NotExistsInAres);
							state.SetMessage("senarioデータベースを確認してください。");
							break;
						case "VERIFY_NG":
							state.SetStatus(VerificationStatus.VerifyFailed);
							state.SetMessage("sha1認証データで認証NGとなりました。");
							BringToForeground();
							GetSession().GetContext().LogError(state.GetMessage());
							return result;
						}
					}
					else if (xmlNode.SelectSingleNode("num") == null)
					{
						state.SetStatus(VerificationStatus.ExistsInAres);
						state.SetMessage(string.Empty);
						// ReadPostalCode must run before ReadAddress, which falls back to the
						// postal code.
						ReadName(xmlNode);
						ReadPostalCode(xmlNode);
						ReadAddress(xmlNode);
						ReadChomeName(xmlNode);
						// The check counts characters of the fully assembled address.
						if (state.GetAddress().Length > 50)
						{
							state.SetStatus(VerificationStatus.NotExistsInAres);
							state.SetMessage("取得住所が50バイトを超えてますので、senarioデータベースを確認してください。");
						}
					}
					else
					{
						state.SetStatus(VerificationStatus.NotExistsInAres);
						state.SetMessage("senarioデータベースを確認してください。");
					}
				}
			}
			catch (Exception ex)
			{
				VerificationState obj = state;
				obj.SetMessage(obj.GetMessage() + ex.Message);
			}
			result = true;
			return result;
		}

		private void ReadName(XmlNode node)
		{
			XmlNode xmlNode = node.SelectSingleNode("name");
			if (xmlNode != null)
			{
				state.SetName(xmlNode.InnerText);
			}
		}

		private void ReadPostalCode(XmlNode node)
		{
			XmlNode xmlNode = node.SelectSingleNode("stundex");
			if (xmlNode != null)
			{
				state.SetPostalCode(xmlNode.InnerText);
			}
			else
			{
				XmlNode xmlNode2 = node.SelectSingleNode("stunum");
				if (xmlNode2 != null)
				{
					state.SetPostalCode(xmlNode2.InnerText);
				}
			}
			// Both ASCII and full-width hyphens are stripped, whichever node supplied the code.
			state.SetPostalCode(DataComparer.TextUtils.Replace(state.GetPostalCode(), "-", string.Empty));
			state.SetPostalCode(DataComparer.TextUtils.Replace(state.GetPostalCode(), "－", string.Empty));
		}

		private void ReadChomeName(XmlNode node)
		{
			XmlNode xmlNode = node.SelectSingleNode("chname");
			if (xmlNode != null)
			{
				state.SetChomeName(xmlNode.InnerText);
			}
		}

		private void ReadAddress(XmlNode node)
		{
			XmlNode xmlNode = node.SelectSingleNode("gname");
			if (xmlNode != null)
			{
				state.SetAddress(xmlNode.InnerText);
			}
			if (string.IsNullOrEmpty(state.GetAddress()))
			{
				// With no gname, the postal code becomes the address base. slname is appended
				// after "." and then sname after "/", the latter only when slname exists; for
				// example "A", "B" and "C" give "A.B/C".
				state.SetAddress(state.GetPostalCode());
			}
			XmlNode xmlNode2 = node.SelectSingleNode("slname");
			XmlNode xmlNode3 = node.SelectSingleNode("sname");
			if (xmlNode2 != null)
			{
				VerificationState obj = state;
				obj.SetAddress(obj.GetAddress() + "." + xmlNode2.InnerText);
				if (xmlNode3 != null)
				{
					VerificationState obj2 = state;
					obj2.SetAddress(obj2.GetAddress() + "/" + xmlNode3.InnerText);
				}
			}
		}

		private bool Initialize()
		{
			if (GetSession().GetContext().GetLicenseType() != 2)
			{
				DatabaseSetup obj = new DatabaseSetup(GetSession().GetContext());
				limitWarningShown = false;
				queryLimit = obj.GetQueryLimit();
				queryCount = obj.GetQueryCount();
			}
			statusLabel.Text = string.Empty;
			resultLabel.Text = string.Empty;
			// progressBar.Value is set to rowIndex + 1, so the bar reaches Maximum on the last
			// row.
			progressBar.Maximum = GetSession().GetRows().Length;
			return true;
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			Initialize();
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			timer.Enabled = false;
			int num = 0;
			do
			{
				// With 3 rows, rowIndex reaches 2 on the last row, so the next tick closes the
				// dialog with OK.
				if (rowIndex >= GetSession().GetRows().Length - 1)
				{
					DialogResult = DialogResult.OK;
					return;
				}
				if (GetSession().GetContext().IsCancelled())
				{
					DialogResult = DialogResult.Cancel;
					return;
				}
				rowIndex++;
				currentRow = GetSession().GetRows()[rowIndex];
				num = rowIndex + 1;
				resultLabel.Text = "対象住所：" + currentRow["stname"].ToString();
				statusLabel.Text = "処理件数：" + num + "/" + GetSession().GetRows().Length;
				progressBar.Value = num;
				// DoEvents lets a Cancel click be handled between rows.
				Application.DoEvents();
			}
			while (ProcessCurrentRow());
			if (GetSession().GetContext().IsCancelled())
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		private void OnFormShown(object sender, EventArgs e)
		{
			timer.Enabled = true;
		}

		private bool ProcessCurrentRow()
		{
			bool result = true;
			GetSession().LookupCache(currentRow["stname"].ToString(), currentRow["stcde"].ToString());
			// A request goes out only when the status after the cache lookup is VerifyFailed;
			// otherwise the row is applied at once.
			if (state.GetStatus() == VerificationStatus.VerifyFailed)
			{
				// Reaching the session's request limit cancels the context and returns false. The
				// tick therefore stops looping and closes the dialog with Cancel.
				if (GetSession().GetRequestCount() >= GetSession().GetContext().GetSettings().GetQueryLimit())
				{
					BringToForeground();
					int limit = GetSession().GetContext().GetSettings().GetQueryLimit();
					GetSession().GetContext().ShowMessage(string.Format("senarioデータベース照会を実施できません。\r\n\r\nこれ以上照会する場合は旅行管理よりsenarioバージョンアップをお願いします。", limit.ToString()));
					GetSession().GetContext().SetCancelled(true);
					return false;
				}
				// When the quota is refused, the row has already been deleted and result stays
				// true, so the loop moves on to the next row.
				if (TryConsumeQuota())
				{
					webClient.DownloadDataAsync(new Uri($"{GetSession().GetContext().GetSettings().GetLookupAddress()}/address?sha1={state.GetHash()}&type=json"));
					// Returning false leaves the timer off until the completion handler re-enables
					// it, so only one request is in flight at a time.
					GetSession().SetRequestCount(GetSession().GetRequestCount() + 1);
					result = false;
				}
			}
			else
			{
				GetSession().ApplyResult(currentRow);
			}
			return result;
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			GetSession().GetContext().SetCancelled(true);
			webClient.CancelAsync();
		}

		private bool TryConsumeQuota()
		{
			bool result = false;
			if (GetSession().GetContext().GetLicenseType() != 2)
			{
				// The comparison is strict: with a limit of 5 and a count of 5 the request is
				// still allowed and the count becomes 6, and the next call is refused. The warning
				// appears once per dialog, but every refused row is deleted.
				if (queryCount > queryLimit)
				{
					if (!limitWarningShown)
					{
						BringToForeground();
						GetSession().GetContext().ShowMessage("senarioデータベース照会が " + Environment.NewLine + Environment.NewLine + "一定回数を超えましたので照会できません。");
						limitWarningShown = true;
					}
					currentRow.Delete();
					return result;
				}
				queryCount++;
			}
			result = true;
			return result;
		}

		private void OnFormClosedHandler(object sender, FormClosedEventArgs e)
		{
			if (GetSession().GetContext().GetLicenseType() != 2)
			{
				DatabaseSetup obj = new DatabaseSetup(GetSession().GetContext());
				// Saves the consumed count so the next dialog resumes from it.
				obj.SetQueryCount(queryCount);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(VerificationForm));
			mainPanel = new Panel();
			descriptionLabel = new Label();
			dottedLine = new HeaderLabel();
			statusLabel = new Label();
			progressBar = new ProgressBar();
			resultLabel = new Label();
			cancelButton = new Button();
			titlePanel = new Panel();
			titlePicture = new PictureBox();
			timer = new Timer(components);
			mainPanel.SuspendLayout();
			titlePanel.SuspendLayout();
			((ISupportInitialize)titlePicture).BeginInit();
			SuspendLayout();
			mainPanel.Controls.Add(descriptionLabel);
			mainPanel.Controls.Add(dottedLine);
			mainPanel.Controls.Add(statusLabel);
			mainPanel.Controls.Add(progressBar);
			mainPanel.Controls.Add(resultLabel);
			mainPanel.Controls.Add(cancelButton);
			mainPanel.Dock = DockStyle.Fill;
			mainPanel.Location = new Point(0, 93);
			mainPanel.Name = "panel";
			mainPanel.Size = new Size(649, 208);
			mainPanel.TabIndex = 0;
			descriptionLabel.Location = new Point(14, 18);
			descriptionLabel.Name = "label5";
			descriptionLabel.Size = new Size(615, 54);
			descriptionLabel.TabIndex = 5;
			descriptionLabel.Text = componentResourceManager.GetString("label5.Text");
			dottedLine.BackColor = Color.Transparent;
			dottedLine.SetLineColor(Color.SteelBlue);
			dottedLine.ForeColor = Color.SteelBlue;
			dottedLine.Location = new Point(14, 81);
			dottedLine.Margin = new Padding(3, 0, 3, 0);
			dottedLine.Name = "dottedLine";
			dottedLine.Size = new Size(617, 18);
			dottedLine.TabIndex = 4;
			dottedLine.TabStop = false;
			dottedLine.Text = "dottedLine11";
			dottedLine.SetShowText(false);
			statusLabel.Location = new Point(506, 105);
			statusLabel.Name = "status_lbl";
			statusLabel.Size = new Size(122, 15);
			statusLabel.TabIndex = 3;
			statusLabel.Text = "status_lbl";
			statusLabel.TextAlign = ContentAlignment.TopRight;
			progressBar.Location = new Point(14, 129);
			progressBar.Name = "pbRezipTest";
			progressBar.Size = new Size(617, 27);
			progressBar.TabIndex = 2;
			resultLabel.AutoSize = true;
			resultLabel.Location = new Point(14, 105);
			resultLabel.Name = "resultLbl";
			resultLabel.Size = new Size(15, 15);
			resultLabel.TabIndex = 1;
			resultLabel.Text = "nn";
			cancelButton.Location = new Point(541, 166);
			cancelButton.Name = "btnCancel";
			cancelButton.Size = new Size(87, 27);
			cancelButton.TabIndex = 0;
			cancelButton.Text = "キャンセル";
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += new EventHandler(OnCancelClick);
			titlePanel.BackColor = Color.White;
			titlePanel.Controls.Add(titlePicture);
			titlePanel.Dock = DockStyle.Top;
			titlePanel.Location = new Point(0, 0);
			titlePanel.Name = "topTtitle";
			titlePanel.Size = new Size(649, 93);
			titlePanel.TabIndex = 1;
			titlePicture.Dock = DockStyle.Top;
			titlePicture.Image = (Image)componentResourceManager.GetObject("pic");
			titlePicture.Location = new Point(0, 0);
			titlePicture.Name = "pic";
			titlePicture.Size = new Size(649, 80);
			titlePicture.SizeMode = PictureBoxSizeMode.AutoSize;
			titlePicture.TabIndex = 0;
			titlePicture.TabStop = false;
			timer.Interval = 200;
			timer.Tick += new EventHandler(OnTimerTick);
			AutoScaleDimensions = new SizeF(7f, 15f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(649, 301);
			Controls.Add(mainPanel);
			Controls.Add(titlePanel);
			Font = new Font("MS UI Gothic", 9f);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			MaximizeBox = false;
			Name = "senarioDataImportFrm";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "住所検索";
			FormClosed += new FormClosedEventHandler(OnFormClosedHandler);
			Load += new EventHandler(OnFormLoad);
			Shown += new EventHandler(OnFormShown);
			mainPanel.ResumeLayout(false);
			mainPanel.PerformLayout();
			titlePanel.ResumeLayout(false);
			titlePanel.PerformLayout();
			((ISupportInitialize)titlePicture).EndInit();
			ResumeLayout(false);
		}

		private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// Accepts a certificate only when there are no policy errors.
			return sslPolicyErrors == SslPolicyErrors.None;
		}
}
