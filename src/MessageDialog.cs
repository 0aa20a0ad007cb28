/*
 * Borderless, centered message form with one text label and a "Continue" link. Callers update the
 * text through SetMessage and can hide the link. Clicking the link sets the cancelled flag on the
 * AppContext passed to the constructor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

sealed class MessageDialog : Form {
  private IContainer components;
  private Panel panel1;
  private Label label1;
  private LinkLabel linkLabel1;
  private AppContext session;
  public MessageDialog(AppContext value) {
    InitializeComponent();
    SetSession(value);
  }
  public AppContext GetSession() {
    return session;
  }
  public void SetSession(AppContext value) {
    session = value;
  }
  public string GetMessage() {
    return label1.Text;
  }
  public void SetMessage(string value) {
    label1.Text = value;
    // DoEvents lets the new text paint while the caller keeps the UI thread busy. It also
    // processes pending input, so a click on the link can run before this method returns.
    Application.DoEvents();
  }
  public bool GetLinkVisible() {
    return linkLabel1.Visible;
  }
  public void SetLinkVisible(bool value) {
    linkLabel1.Visible = value;
  }
  private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
    GetSession().SetCancelled(true);
  }
  protected override void Dispose(bool disposing) {
    if(disposing && (components != null)) {
      components.Dispose();
    }
    base.Dispose(disposing);
  }
  private void InitializeComponent() {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog));
    this.panel1 = new System.Windows.Forms.Panel();
    this.linkLabel1 = new System.Windows.Forms.LinkLabel();
    this.label1 = new System.Windows.Forms.Label();
    this.panel1.SuspendLayout();
    this.SuspendLayout();
    //
    // panel1
    //
    this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.panel1.Controls.Add(this.linkLabel1);
    this.panel1.Controls.Add(this.label1);
    this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
    this.panel1.Location = new System.Drawing.Point(0, 0);
    this.panel1.Name = "panel1";
    this.panel1.Size = new System.Drawing.Size(379, 81);
    this.panel1.TabIndex = 0;
    //
    // linkLabel1
    //
    this.linkLabel1.AutoSize = true;
    this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
    this.linkLabel1.Location = new System.Drawing.Point(159, 54);
    this.linkLabel1.Name = "linkLabel1";
    this.linkLabel1.Size = new System.Drawing.Size(55, 15);
    this.linkLabel1.TabIndex = 1;
    this.linkLabel1.TabStop = true;
    this.linkLabel1.Text = "Continue";
    this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel1_LinkClicked);
    //
    // label1
    //
    this.label1.Location = new System.Drawing.Point(3, 32);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(370, 17);
    this.label1.TabIndex = 0;
    this.label1.Text = "...";
    this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
    //
    // MessageDialog
    //
    this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.BackColor = System.Drawing.Color.White;
    this.ClientSize = new System.Drawing.Size(379, 81);
    this.ControlBox = false;
    this.Controls.Add(this.panel1);
    this.Font = new System.Drawing.Font("SimSun", 9F);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.Name = "DataColumnForm";
    this.ShowIcon = false;
    this.ShowInTaskbar = false;
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    this.Text = "DataColumnForm";
    this.panel1.ResumeLayout(false);
    this.panel1.PerformLayout();
    this.ResumeLayout(false);
  }
}
