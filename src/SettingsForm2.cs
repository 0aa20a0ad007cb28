/*
 * Modal dialog that edits two values of an AppSettings object: a whole number limited to 1–999999
 * and a check box. SetSettings must be called before the form loads, because the Load handler
 * copies the current values into the controls. OK writes both values back and closes with
 * DialogResult.OK. Cancel closes without writing, and Enter and Escape trigger the same two
 * buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class SettingsForm2 : Form
{
    private System.ComponentModel.IContainer components;
    private ToolStrip toolStrip1;
    private ToolStripButton toolStripButtonOk;
    private ToolStripButton toolStripButtonCancel;
    private Panel panel1;
    private NumericUpDown numericUpDown1;
    private Label label1;
    private HeaderLabel hintBox5;
    private Label label2;
    private HeaderLabel hintBox1;
    private System.Windows.Forms.CheckBox checkBox1;
    private AppSettings m_settings;

    public SettingsForm2()
    {
        InitializeComponent();
    }

    public AppSettings GetSettings()
    {
        return m_settings;
    }

    public void SetSettings(AppSettings settings)
    {
        m_settings = settings;
    }

    private bool InitDataOnCtrl()
    {
        // Assigning a Value outside the control's 1–999999 range throws
        // ArgumentOutOfRangeException.
        numericUpDown1.Value = GetSettings().apg();
        checkBox1.Checked = GetSettings().aph();
        return true;
    }

    private bool ProcOnCtrl()
    {
        // Values are written back only on OK. The two ra calls resolve by argument type, int first
        // and bool second.
        GetSettings().ra((int)numericUpDown1.Value);
        GetSettings().ra(checkBox1.Checked);
        return true;
    }

    private void PopFixDate_Load(object sender, EventArgs e)
    {
        InitDataOnCtrl();
    }

    private void OkToolStripButton_Click(object sender, EventArgs e)
    {
        DoOkButton();
    }

    private void DoOkButton()
    {
        // Moving focus to the tool strip makes the NumericUpDown commit any text still being typed
        // before ProcOnCtrl reads its Value.
        toolStrip1.Select();
        if (!ProcOnCtrl())
            return;
        // Setting DialogResult on a form shown with ShowDialog closes it.
        DialogResult = DialogResult.OK;
    }

    private void CancelToolStripButton_Click(object sender, EventArgs e)
    {
        DoCancelButton();
    }

    private void DoCancelButton()
    {
        DialogResult = DialogResult.Cancel;
    }

    private void PopFixDate_KeyDown(object sender, KeyEventArgs e)
    {
        // KeyPreview is true, so these keys reach the form even while another control has focus.
        if (e.KeyValue == (int)Keys.Enter)
        {
            toolStripButtonOk.PerformClick();
        }
        if (e.KeyValue == (int)Keys.Escape)
        {
            toolStripButtonCancel.PerformClick();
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Layout is suspended while the controls are created and configured. BeginInit and EndInit
    /// around the NumericUpDown let its Minimum, Maximum and Value settings apply together. The
    /// decimal bit arrays give Maximum 999999, Minimum 1 and a starting Value of 1.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new
        System.ComponentModel.ComponentResourceManager(typeof(SettingsForm2));

        this.toolStrip1 = new ToolStrip();
        this.toolStripButtonOk = new ToolStripButton();
        this.toolStripButtonCancel = new ToolStripButton();
        this.panel1 = new Panel();
        this.numericUpDown1 = new NumericUpDown();
        this.label1 = new Label();
        this.hintBox5 = new HeaderLabel();
        this.label2 = new Label();
        this.hintBox1 = new HeaderLabel();
        this.checkBox1 = new CheckBox();
        this.toolStrip1.SuspendLayout();
        this.panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
        this.SuspendLayout();
        // 
        // toolStrip1
        // 
        this.toolStrip1.Items.AddRange(new ToolStripItem[] {
this.toolStripButtonOk, this.toolStripButtonCancel });
        this.toolStrip1.Location = new Point(0, 0);
        this.toolStrip1.Name = "toolStrip1";
        this.toolStrip1.Size = new Size(548, 25);
        this.toolStrip1.TabIndex = 0;
        this.toolStrip1.Text = "toolStrip1";
        // 
        // toolStripButtonOk
        // 
        this.toolStripButtonOk.Image = ((Image)(resources.GetObject("toolStripButtonOk.Image")));
        this.toolStripButtonOk.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonOk.Name = "toolStripButtonOk";
        this.toolStripButtonOk.Size = new Size(43, 22);
        this.toolStripButtonOk.Text = "OK";
        this.toolStripButtonOk.Click += new EventHandler(this.OkToolStripButton_Click);
        // 
        // toolStripButtonCancel
        // 
        this.toolStripButtonCancel.Image = ((Image)(resources.GetObject("toolStripButtonCancel.Image")));
        this.toolStripButtonCancel.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonCancel.Name = "toolStripButtonCancel";
        this.toolStripButtonCancel.Size = new Size(62, 22);
        this.toolStripButtonCancel.Text = "Cancel";
        this.toolStripButtonCancel.Click += new EventHandler(this.CancelToolStripButton_Click);

        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.checkBox1);
        this.panel1.Controls.Add(this.hintBox1);
        this.panel1.Controls.Add(this.label2);
        this.panel1.Controls.Add(this.numericUpDown1);
        this.panel1.Controls.Add(this.label1);
        this.panel1.Controls.Add(this.hintBox5);
        this.panel1.Dock = DockStyle.Fill;
        this.panel1.Location = new Point(0, 25);
        this.panel1.Name = "panel1";
        this.panel1.Size = new Size(548, 240);
        this.panel1.TabIndex = 1;

        // 
        // hintBox5
        // 
        this.hintBox5.BackColor = Color.Transparent;
        this.hintBox5.SetLineColor(Color.SteelBlue);
        this.hintBox5.ForeColor = Color.SteelBlue;
        this.hintBox5.Location = new Point(14, 14);
        this.hintBox5.Margin = new Padding(3, 0, 3, 0);
        this.hintBox5.Name = "hintBox5";
        this.hintBox5.Size = new Size(520, 18);
        this.hintBox5.TabIndex = 0;
        this.hintBox5.TabStop = false;
        this.hintBox5.Text = "hintBox5";
        this.hintBox5.SetShowText(false);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new Point(176, 37);
        this.label1.Name = "label1";
        this.label1.Size = new Size(250, 15);
        this.label1.TabIndex = 1;
        this.label1.Text = "ms, free available memory of debug run.";

        // 
        // numericUpDown1
        // 
        this.numericUpDown1.Location = new Point(449, 35);
        int[] bits1 = { 999999, 0, 0, 0 };
        this.numericUpDown1.Maximum = new Decimal(bits1);
        int[] bits2 = { 1, 0, 0, 0 };
        this.numericUpDown1.Minimum = new Decimal(bits2);
        this.numericUpDown1.Name = "numericUpDown1";
        this.numericUpDown1.Size = new Size(85, 23);
        this.numericUpDown1.TabIndex = 2;
        this.numericUpDown1.TextAlign = HorizontalAlignment.Right;
        int[] bits3 = { 1, 0, 0, 0 };
        this.numericUpDown1.Value = new Decimal(bits3);

        // 
        // hintBox1
        // 
        this.hintBox1.BackColor = Color.Transparent;
        this.hintBox1.SetLineColor(Color.SteelBlue);
        this.hintBox1.ForeColor = Color.SteelBlue;
        this.hintBox1.Location = new Point(14, 175);
        this.hintBox1.Margin = new Padding(3, 0, 3, 0);
        this.hintBox1.Name = "hintBox1";
        this.hintBox1.Size = new Size(520, 18);
        this.hintBox1.TabIndex = 4;
        this.hintBox1.TabStop = false;
        this.hintBox1.Text = "Display Option:";
        this.hintBox1.SetShowText(false);
        // 
        // label2
        // 
        this.label2.ForeColor = Color.Red;
        this.label2.Location = new Point(37, 67);
        this.label2.Name = "label2";
        this.label2.Size = new Size(497, 98);
        this.label2.TabIndex = 3;
        this.label2.Text = resources.GetString(StringTable.gn(-1172018466));
        // 
        // checkBox1
        // 
        this.checkBox1.AutoSize = true;
        this.checkBox1.CheckAlign = ContentAlignment.MiddleRight;
        this.checkBox1.Location = new Point(255, 197);
        this.checkBox1.Name = "checkBox1";
        this.checkBox1.Size = new Size(266, 19);
        this.checkBox1.TabIndex = 5;
        this.checkBox1.Text = "Option -Simple Display";
        this.checkBox1.UseVisualStyleBackColor = true;

        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(548, 265);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.toolStrip1);
        this.Font = new Font("Tahoma", 9F);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PopLimit";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Display Setting";
        this.Load += new EventHandler(this.PopFixDate_Load);
        this.KeyDown += new KeyEventHandler(this.PopFixDate_KeyDown);
        this.toolStrip1.ResumeLayout(false);
        this.toolStrip1.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
