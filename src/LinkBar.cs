/*
 * A clickable link tile that shows an icon, a bold underlined link label and a grey title on one
 * panel, framed by four one-pixel bevel strips. Entering the panel, icon or either label shows the
 * strips and switches to the hover background. Leaving hides them unless the cursor is still
 * inside the inner area. A click on any of those parts fires the multicast click delegate, whose
 * first handler, added in the constructor, clears the hover state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class LinkBar : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Backing multicast delegate for clicks; the constructor adds LinkBar_Activated first, so it
    /// runs before handlers added later.
    /// </summary>
    private System.EventHandler _Click;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Panel background while hovered, read and written through GetBorderColor/SetBorderColor.
    /// </summary>
    private Color _beginColor = Color.FromArgb(243, 254, 254);
    /// <summary>
    /// Panel background when not hovered, read and written through GetBackColor/SetBackColor.
    /// </summary>
    private Color _borderColor = Color.White;
    private Color _lineColor = Color.SteelBlue;
    private Color _textColor = Color.SteelBlue;
    private bool _showUnderLine = true;
    private System.Windows.Forms.Panel panel2;
    public System.Windows.Forms.Label titleLabel;
    public System.Windows.Forms.PictureBox icon;
    private BevelControl panel5;
    private BevelControl panel4;
    private BevelControl panel3;
    private BevelControl panel6;
    private System.Windows.Forms.Label Namelbl;
    public System.Windows.Forms.PictureBox disabledIcon;

    public LinkBar()
    {
        InitializeComponent();
        AddActivated(new System.EventHandler(LinkBar_Activated));
        // Must follow InitializeComponent because it touches the bevel panels and panel2; it hides
        // the strips and applies the non-hover background.
        EnableDisable(false);
    }

    public void AddActivated(System.EventHandler value)
    {
        // Lock-free add: combine onto a snapshot and publish it only if _Click still holds that
        // snapshot; otherwise the loop retries with the value CompareExchange returned.
        System.EventHandler current = _Click;
        System.EventHandler old_Click;
        do
        {
            old_Click = current;
            System.EventHandler _Click_V1 = default(System.EventHandler);
            _Click_V1 = (System.EventHandler)System.Delegate.Combine(old_Click, value);
            current = System.Threading.Interlocked.CompareExchange(ref _Click, _Click_V1, old_Click);
        }
        while (!ReferenceEquals(current, old_Click));
    }

    public void RemoveActivated(System.EventHandler value)
    {
        System.EventHandler current = _Click;
        System.EventHandler old_Click;
        do
        {
            old_Click = current;
            System.EventHandler _Click_V1 = default(System.EventHandler);
            // Delegate.Remove drops the last entry equal by target and method, so a freshly
            // created delegate removes an earlier subscription; no match leaves the list
            // unchanged.
            _Click_V1 = (System.EventHandler)System.Delegate.Remove(old_Click, value);
            current = System.Threading.Interlocked.CompareExchange(ref _Click, _Click_V1, old_Click);
        }
        while (!ReferenceEquals(current, old_Click));
    }

    public Color GetBorderColor()
    {
        return _beginColor;
    }

    public void SetBorderColor(Color value)
    {
        // Only stored; the colour appears on the next Highlight call.
        _beginColor = value;
    }

    public Color GetBackColor()
    {
        return _borderColor;
    }

    public void SetBackColor(Color value)
    {
        // Only stored; the colour appears on the next EnableDisable call that passes its cursor
        // check.
        _borderColor = value;
    }

    public Color GetLineColor()
    {
        return _lineColor;
    }

    public void SetLineColor(Color value)
    {
        // Shadow and highlight of all four strips get the same value, giving a single flat frame
        // colour.
        this._lineColor = value;
        panel4.ShadowColor = _lineColor;
        panel4.HighlightColor = _lineColor;
        panel6.ShadowColor = _lineColor;
        panel6.HighlightColor = _lineColor;
        panel5.ShadowColor = _lineColor;
        panel5.HighlightColor = _lineColor;
        panel3.ShadowColor = _lineColor;
        panel3.HighlightColor = _lineColor;
    }

    public Color GetLinkColor()
    {
        return _textColor;
    }

    public void SetLinkColor(Color value)
    {
        _textColor = value;
        Namelbl.ForeColor = GetLinkColor();
    }

    public System.Drawing.Image GetIcon()
    {
        return icon.Image;
    }

    public void SetIcon(System.Drawing.Image value)
    {
        this.icon.Image = value;
    }

    public string GetLinkText()
    {
        return Namelbl.Text;
    }

    public void SetLinkText(string value)
    {
        this.Namelbl.Text = value;
    }

    public string GetTitle()
    {
        return titleLabel.Text;
    }

    public void SetTitle(string value)
    {
        this.titleLabel.Text = value;
    }

    public bool GetEmphasized()
    {
        return _showUnderLine;
    }

    /// <summary>
    /// new Font(font, style) keeps family and size and replaces the style: true gives bold plus
    /// underline, false keeps only the underline.
    /// </summary>
    public void SetEmphasized(bool value)
    {
        _showUnderLine = value;
        if (_showUnderLine == true)
        {
            Namelbl.Font = new Font(Namelbl.Font, FontStyle.Bold | FontStyle.Underline);
        }
        else
        {
            Namelbl.Font = new Font(Namelbl.Font, FontStyle.Underline);
        }
    }

    private void LinkBar_Activated(object sender, System.EventArgs e)
    {
        EnableDisable(false);
    }

    /// <summary>
    /// Handlers run in subscription order with this as sender and null as event args.
    /// </summary>
    private void OnClick_Fire()
    {
        this._Click(this, null);
    }

    #region " Eventos "

    private void Highlight()
    {
        panel4.Visible = true;
        panel6.Visible = true;
        panel5.Visible = true;
        panel3.Visible = true;
        panel2.BackColor = GetBorderColor();
    }

    /// <summary>
    /// With false, the hover state is cleared unconditionally. With true, the client area in screen
    /// coordinates is shrunk by one pixel per side, and the call returns early while the cursor is
    /// inside it, so moving between child controls keeps the highlight. Example: a 342x54 control
    /// at screen (100,200) tests (101,201) with size 340x52.
    /// </summary>
    private void EnableDisable(bool requireCursorPosition)
    {
        if ((requireCursorPosition == true))
        {
            System.Drawing.Rectangle r = RectangleToScreen(ClientRectangle);
            r.X += 1;
            r.Y += 1;
            r.Width -= 2;
            r.Height -= 2;
            if (r.Contains(System.Windows.Forms.Control.MousePosition))
                return;
        }
        panel4.Visible = false;
        panel6.Visible = false;
        panel5.Visible = false;
        panel3.Visible = false;
        panel2.BackColor = GetBackColor();
    }

    private void panel2_MouseEnter(object sender, EventArgs e)
    {
        Highlight();
    }

    private void panel2_MouseLeave(object sender, EventArgs e)
    {
        EnableDisable(true);
    }

    private void titleLabel_MouseEnter(object sender, EventArgs e)
    {
        Highlight();
    }

    private void titleLabel_MouseLeave(object sender, EventArgs e)
    {
        EnableDisable(true);
    }

    private void icon_MouseEnter(object sender, EventArgs e)
    {
        Highlight();
    }

    private void icon_MouseLeave(object sender, EventArgs e)
    {
        EnableDisable(true);
    }

    /// <summary>
    /// The panel, icon and both labels all route clicks here, so a click anywhere on the tile fires
    /// the event.
    /// </summary>
    private void icon_Click(object sender, EventArgs e)
    {
        OnClick_Fire();
    }

    private void titleLabel_Click(object sender, EventArgs e)
    {
        OnClick_Fire();
    }

    private void panel2_Click(object sender, EventArgs e)
    {
        OnClick_Fire();
    }

    private void Namelbl_Click(object sender, EventArgs e)
    {
        OnClick_Fire();
    }

    private void Namelbl_MouseEnter(object sender, EventArgs e)
    {
        Highlight();
    }

    private void Namelbl_MouseLeave(object sender, EventArgs e)
    {
        EnableDisable(true);
    }

    private void UserControl1_EnabledChanged(object sender, EventArgs e)
    {
        // disabledIcon shares icon's position and size, so it covers it while the control is
        // disabled.
        disabledIcon.Visible = !this.Enabled;
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Undoes the constructor's subscription and the designer-wired child events before the
            // child controls are disposed.
            if (_Click != null)
            {
                RemoveActivated(new System.EventHandler(LinkBar_Activated));
            }
            if (panel2 != null)
            {
                panel2.MouseLeave -= new System.EventHandler(panel2_MouseLeave);
                panel2.Click -= new System.EventHandler(panel2_Click);
                panel2.MouseEnter -= new System.EventHandler(panel2_MouseEnter);
            }
            if (Namelbl != null)
            {
                Namelbl.MouseLeave -= new System.EventHandler(Namelbl_MouseLeave);
                Namelbl.Click -= new System.EventHandler(Namelbl_Click);
                Namelbl.MouseEnter -= new System.EventHandler(Namelbl_MouseEnter);
            }
            if (icon != null)
            {
                icon.MouseLeave -= new System.EventHandler(icon_MouseLeave);
                icon.Click -= new System.EventHandler(icon_Click);
                icon.MouseEnter -= new System.EventHandler(icon_MouseEnter);
            }
            if (titleLabel != null)
            {
                titleLabel.MouseLeave -= new System.EventHandler(titleLabel_MouseLeave);
                titleLabel.Click -= new System.EventHandler(titleLabel_Click);
                titleLabel.MouseEnter -= new System.EventHandler(titleLabel_MouseEnter);
            }
            this.EnabledChanged -= new System.EventHandler(UserControl1_EnabledChanged);
        }
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region " Codigo generado por el Diseñador de Windows Forms "

    /// <summary>
    /// Builds the 342x54 tile. disabledIcon is added to panel2 before icon and shares its bounds,
    /// so it is drawn in front. The four strips dock to the edges.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkBar));
        this.panel2 = new System.Windows.Forms.Panel();
        this.disabledIcon = new System.Windows.Forms.PictureBox();
        this.Namelbl = new System.Windows.Forms.Label();
        this.panel6 = new BevelControl();
        this.panel3 = new BevelControl();
        this.panel4 = new BevelControl();
        this.panel5 = new BevelControl();
        this.icon = new System.Windows.Forms.PictureBox();
        this.titleLabel = new System.Windows.Forms.Label();
        this.panel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.disabledIcon)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
        this.SuspendLayout();
        // 
        // panel2
        // 
        this.panel2.Controls.Add(this.disabledIcon);
        this.panel2.Controls.Add(this.Namelbl);
        this.panel2.Controls.Add(this.panel6);
        this.panel2.Controls.Add(this.panel3);
        this.panel2.Controls.Add(this.panel4);
        this.panel2.Controls.Add(this.panel5);
        this.panel2.Controls.Add(this.icon);
        this.panel2.Controls.Add(this.titleLabel);
        this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel2.Location = new System.Drawing.Point(0, 0);
        this.panel2.Name = StringTable.gn(-1172037150);
        this.panel2.Size = new System.Drawing.Size(342, 54);
        this.panel2.TabIndex = 0;
        this.panel2.Click += new System.EventHandler(this.panel2_Click);
        this.panel2.MouseEnter += new System.EventHandler(this.panel2_MouseEnter);
        this.panel2.MouseLeave += new System.EventHandler(this.panel2_MouseLeave);
        // 
        // disabledIcon
        // 
        this.disabledIcon.Cursor = System.Windows.Forms.Cursors.Default;
        this.disabledIcon.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.gn(-1172037132))));
        this.disabledIcon.Location = new System.Drawing.Point(9, 9);
        this.disabledIcon.Name = StringTable.gn(-1172037174);
        this.disabledIcon.Size = new System.Drawing.Size(37, 37);
        this.disabledIcon.TabIndex = 8;
        this.disabledIcon.TabStop = false;
        this.disabledIcon.Visible = false;
        // 
        // Namelbl
        // 
        this.Namelbl.AutoSize = true;
        this.Namelbl.Cursor = System.Windows.Forms.Cursors.Hand;
        this.Namelbl.Font = new System.Drawing.Font(StringTable.gn(-1172037210), 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
        this.Namelbl.ForeColor = System.Drawing.Color.SteelBlue;
        this.Namelbl.Location = new System.Drawing.Point(56, 13);
        this.Namelbl.Name = StringTable.gn(-1172037207);
        this.Namelbl.Size = new System.Drawing.Size(28, 15);
        this.Namelbl.TabIndex = 7;
        this.Namelbl.Text = StringTable.gn(-1172037192);
        this.Namelbl.Click += new System.EventHandler(this.Namelbl_Click);
        this.Namelbl.MouseEnter += new System.EventHandler(this.Namelbl_MouseEnter);
        this.Namelbl.MouseLeave += new System.EventHandler(this.Namelbl_MouseLeave);
        // 
        // panel6
        // 
        this.panel6.EdgeStyle = BorderStyle2.Flat;
        this.panel6.EdgeSide = EdgeSide.All;
        this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
        this.panel6.HighlightColor = System.Drawing.Color.SteelBlue;
        this.panel6.Location = new System.Drawing.Point(341, 1);
        this.panel6.Name = StringTable.gn(-1172037234);
        this.panel6.ShadowColor = System.Drawing.Color.SteelBlue;
        this.panel6.Size = new System.Drawing.Size(1, 52);
        this.panel6.TabIndex = 6;
        this.panel6.Text = StringTable.gn(-1172037219);
        // 
        // panel3
        // 
        this.panel3.EdgeStyle = BorderStyle2.Flat;
        this.panel3.EdgeSide = EdgeSide.All;
        this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
        this.panel3.HighlightColor = System.Drawing.Color.SteelBlue;
        this.panel3.Location = new System.Drawing.Point(0, 1);
        this.panel3.Name = StringTable.gn(-1172037271);
        this.panel3.ShadowColor = System.Drawing.Color.SteelBlue;
        this.panel3.Size = new System.Drawing.Size(1, 52);
        this.panel3.TabIndex = 5;
        this.panel3.Text = StringTable.gn(-1172037219);
        // 
        // panel4
        // 
        this.panel4.EdgeStyle = BorderStyle2.Flat;
        this.panel4.EdgeSide = EdgeSide.All;
        this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panel4.HighlightColor = System.Drawing.Color.SteelBlue;
        this.panel4.Location = new System.Drawing.Point(0, 53);
        this.panel4.Name = StringTable.gn(-1172037305);
        this.panel4.ShadowColor = System.Drawing.Color.SteelBlue;
        this.panel4.Size = new System.Drawing.Size(342, 1);
        this.panel4.TabIndex = 4;
        this.panel4.Text = StringTable.gn(-1172037219);
        // 
        // panel5
        // 
        this.panel5.EdgeStyle = BorderStyle2.Flat;
        this.panel5.EdgeSide = EdgeSide.All;
        this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
        this.panel5.HighlightColor = System.Drawing.Color.SteelBlue;
        this.panel5.Location = new System.Drawing.Point(0, 0);
        this.panel5.Name = StringTable.gn(-1172037293);
        this.panel5.ShadowColor = System.Drawing.Color.SteelBlue;
        this.panel5.Size = new System.Drawing.Size(342, 1);
        this.panel5.TabIndex = 3;
        this.panel5.Text = StringTable.gn(-1172037219);
        // 
        // icon
        // 
        this.icon.Cursor = System.Windows.Forms.Cursors.Hand;
        this.icon.Location = new System.Drawing.Point(9, 9);
        this.icon.Name = StringTable.gn(-1172037344);
        this.icon.Size = new System.Drawing.Size(37, 37);
        this.icon.TabIndex = 2;
        this.icon.TabStop = false;
        this.icon.Click += new System.EventHandler(this.icon_Click);
        this.icon.MouseEnter += new System.EventHandler(this.icon_MouseEnter);
        this.icon.MouseLeave += new System.EventHandler(this.icon_MouseLeave);
        // 
        // titleLabel
        // 
        this.titleLabel.AutoSize = true;
        this.titleLabel.ForeColor = System.Drawing.Color.Gray;
        this.titleLabel.Location = new System.Drawing.Point(56, 30);
        this.titleLabel.Name = StringTable.gn(-1172037323);
        this.titleLabel.Size = new System.Drawing.Size(25, 15);
        this.titleLabel.TabIndex = 1;
        this.titleLabel.Text = StringTable.gn(-1172037192);
        this.titleLabel.Click += new System.EventHandler(this.titleLabel_Click);
        this.titleLabel.MouseEnter += new System.EventHandler(this.titleLabel_MouseEnter);
        this.titleLabel.MouseLeave += new System.EventHandler(this.titleLabel_MouseLeave);
        // 
        // LinkBar
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panel2);
        this.Font = new System.Drawing.Font(StringTable.gn(-1172037210), 9F);
        this.Name = StringTable.gn(-1172037362);
        this.Size = new System.Drawing.Size(342, 54);
        this.EnabledChanged += new System.EventHandler(this.UserControl1_EnabledChanged);
        this.panel2.ResumeLayout(false);
        this.panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.disabledIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion
}
