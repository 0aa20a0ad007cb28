/*
 * A dialog that shows a message and an optional link and reports the choice as DialogResult Yes or
 * No. Before showing it, the caller sets Message and Detail; Load copies them into the labels and
 * hides the detail row when Detail is null or empty. Once the form is shown, a two-second timer
 * fires a single time and brings the window forward, restoring it first if minimized. Every button
 * or link action stops the timer first, so a choice made early prevents the later activation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed class ReminderForm : Form
{
	private IContainer components;

	private PictureBox iconPictureBox;

	private Label messageLabel;

	private Button yesButton;

	private Button noButton;

	private Timer timer;

	private Label detailLabel;

	private LinkLabel detailLinkLabel;

	private ActivationChecker options;

	private string message;

	private string detail;

	public ReminderForm()
	{
		InitializeComponent();
	}

	public ActivationChecker Options()
	{
		return options;
	}

	public void Options(ActivationChecker value)
	{
		options = value;
	}

	public string Message()
	{
		return message;
	}

	public void Message(string value)
	{
		message = value;
	}

	public string Detail()
	{
		return detail;
	}

	public void Detail(string value)
	{
		detail = value;
	}

	private void ReminderForm_Load(object sender, EventArgs e)
	{
		ShowContent();
	}

	private void ShowContent()
	{
		messageLabel.Text = Message();
		// The detail label and link are shown together or hidden together, depending on whether
		// Detail has text.
		bool flag = !string.IsNullOrEmpty(Detail());
		detailLabel.Visible = flag;
		detailLinkLabel.Visible = flag;
		detailLinkLabel.Text = Detail();
	}

	private void yesButton_Click(object sender, EventArgs e)
	{
		Accept();
	}

	private void Accept()
	{
		StopTimer();
		DialogResult = DialogResult.Yes;
	}

	private void noButton_Click(object sender, EventArgs e)
	{
		Decline();
	}

	/// <summary>
	/// noButton's own DialogResult is Cancel, and this click handler replaces it with No, so both
	/// the button and Escape end as No.
	/// </summary>
	private void Decline()
	{
		StopTimer();
		DialogResult = DialogResult.No;
	}

	/// <summary>
	/// When the window is minimized, it changes a system setting through SystemParametersInfo,
	/// restores and foregrounds the window, then sets the setting again. Turning TopMost on and
	/// then off raises the window without pinning it. Any exception is swallowed, so a failure here
	/// leaves the dialog usable.
	/// </summary>
	private void ActivateWindow()
	{
		try
		{
			if (WindowState == FormWindowState.Minimized)
			{
				ReminderForm.SystemParametersInfo(8193u, 0u, 0u, 3u);
				ReminderForm.ShowWindowAsync(Handle, 1);
				ReminderForm.SetForegroundWindow(Handle);
				ReminderForm.SystemParametersInfo(8193u, 200000u, 200000u, 3u);
			}
			TopMost = true;
			TopMost = false;
		}
		catch
		{
		}
	}

	private void StartTimer()
	{
		timer.Enabled = true;
	}

	private void StopTimer()
	{
		timer.Enabled = false;
	}

	private void ReminderForm_Shown(object sender, EventArgs e)
	{
		StartTimer();
	}

	/// <summary>
	/// The timer stops itself before activating the window, so the activation runs once after
	/// Shown.
	/// </summary>
	private void timer_Tick(object sender, EventArgs e)
	{
		StopTimer();
		ActivateWindow();
	}

	/// <summary>
	/// With UseShellExecute set, the shell picks the handler for the formatted target. Following
	/// the link then counts as accepting, closing the dialog with Yes.
	/// </summary>
	private void detailLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		StopTimer();
		ProcessStartInfo processStartInfo = new ProcessStartInfo();
		processStartInfo.UseShellExecute = true;
		processStartInfo.FileName = string.Format(StringTable.gn(-1172032065), detailLinkLabel.Text);
		Process.Start(processStartInfo);
		Accept();
	}

	[DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
	public static extern bool SystemParametersInfo(uint p0, uint p1, uint p2, uint p3);

	[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
	public static extern bool SetForegroundWindow(nint p0);

	[DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
	private static extern bool ShowWindowAsync(nint p0, int p1);

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds and lays out the controls and wires the Load, Shown, Tick and click handlers. The
	/// timer is created with components, so Dispose releases it. Yes is the AcceptButton and No the
	/// CancelButton, so Enter and Escape trigger them.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ReminderForm));
		iconPictureBox = new PictureBox();
		messageLabel = new Label();
		yesButton = new Button();
		noButton = new Button();
		timer = new Timer(components);
		detailLabel = new Label();
		detailLinkLabel = new LinkLabel();
		((ISupportInitialize)iconPictureBox).BeginInit();
		SuspendLayout();
		iconPictureBox.Image = (Image)componentResourceManager.GetObject(StringTable.gn(-1172032115));
		iconPictureBox.Location = new Point(14, 14);
		iconPictureBox.Name = StringTable.gn(-1172032153);
		iconPictureBox.Size = new Size(32, 32);
		iconPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
		iconPictureBox.TabIndex = 0;
		iconPictureBox.TabStop = false;
		messageLabel.Location = new Point(63, 14);
		messageLabel.Name = StringTable.gn(-1172032137);
		messageLabel.Size = new Size(395, 207);
		messageLabel.TabIndex = 1;
		messageLabel.Text = StringTable.gn(-1172032192);
		yesButton.Location = new Point(276, 233);
		yesButton.Name = StringTable.gn(-1172032183);
		yesButton.Size = new Size(87, 27);
		yesButton.TabIndex = 2;
		yesButton.Text = StringTable.gn(-1172032166);
		yesButton.UseVisualStyleBackColor = true;
		yesButton.Click += this.yesButton_Click;
		noButton.DialogResult = DialogResult.Cancel;
		noButton.Location = new Point(371, 233);
		noButton.Name = StringTable.gn(-1172032224);
		noButton.Size = new Size(87, 27);
		noButton.TabIndex = 3;
		noButton.Text = StringTable.gn(-1172032204);
		noButton.UseVisualStyleBackColor = true;
		noButton.Click += this.noButton_Click;
		timer.Interval = 2000;
		timer.Tick += this.timer_Tick;
		detailLabel.AutoSize = true;
		detailLabel.Location = new Point(14, 239);
		detailLabel.Name = StringTable.gn(-1172032195);
		detailLabel.Size = new Size(98, 15);
		detailLabel.TabIndex = 4;
		detailLabel.Text = StringTable.gn(-1172032244);
		detailLinkLabel.AutoSize = true;
		detailLinkLabel.Location = new Point(114, 239);
		detailLinkLabel.Name = StringTable.gn(-1172032284);
		detailLinkLabel.Size = new Size(15, 15);
		detailLinkLabel.TabIndex = 5;
		detailLinkLabel.TabStop = true;
		detailLinkLabel.Text = StringTable.gn(-1172032192);
		detailLinkLabel.LinkClicked += this.detailLinkLabel_LinkClicked;
		AcceptButton = yesButton;
		base.AutoScaleDimensions = new SizeF(7f, 15f);
		base.AutoScaleMode = AutoScaleMode.Font;
		CancelButton = noButton;
		base.ClientSize = new Size(472, 272);
		base.Controls.Add(detailLinkLabel);
		base.Controls.Add(detailLabel);
		base.Controls.Add(noButton);
		base.Controls.Add(yesButton);
		base.Controls.Add(messageLabel);
		base.Controls.Add(iconPictureBox);
		Font = new Font(StringTable.gn(-1172037210), 9f);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		Icon = (Icon)componentResourceManager.GetObject(StringTable.gn(-1172032268));
		KeyPreview = true;
		MaximizeBox = false;
		MinimizeBox = false;
		base.Name = StringTable.gn(-1172032315);
		StartPosition = FormStartPosition.CenterParent;
		Text = StringTable.gn(-1172032291);
		base.Load += this.ReminderForm_Load;
		base.Shown += this.ReminderForm_Shown;
		((ISupportInitialize)iconPictureBox).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}
}
