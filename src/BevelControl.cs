/*
 * Draws bevelled edges on a Windows Forms control. OnPaint picks a layout from EdgeSide and calls
 * the drawing helpers, which take their pens from CreateEdgePen. CreateEdgePen swaps the shadow
 * and highlight colours according to EdgeStyle, so the same drawing code gives either a lowered or
 * a raised look. Each public property stores into a field that painting reads and then calls
 * Refresh, so every change repaints at once. With EdgeSide None a dotted outline appears only at
 * design time, and at run time no edge is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Summary description for BevelControl.
/// </summary>
public sealed class BevelControl : Control
{
    #region Constructor

    public BevelControl()
    {
    }
    #endregion Constructor

    #region Create Pen

    /// <summary>
    /// Create Pen
    /// </summary>
    /// <param name="whichColor">0:shadow 1:highlight</param>
    protected Pen CreateEdgePen(int whichColor)
    {
        Color color = Color.Black;
        // Any value other than 0 takes the else branch and acts as 1. With the Lowered style, 0
        // gives the shadow colour and 1 gives the highlight. With any other style the two are
        // swapped. The Black start value is always overwritten.
        if (whichColor.Equals(0))
        {
            color = this.m_edgeStyle.Equals(BorderStyle2.Lowered) ? this.m_shadowColor : this.m_highlightColor;
        }
        else
        {
            color = this.m_edgeStyle.Equals(BorderStyle2.Lowered) ? this.m_highlightColor : this.m_shadowColor;
        }
        // The caller owns the returned Pen and must dispose it; every caller here does so.
        return new Pen(color);
    }

    #endregion Create Pen

    #region Darw Bevel

    /// <summary>
    /// Draws a lowered or raised bevel border
    /// </summary>
    /// <param name="g">Graphics</param>
    /// <param name="rect">Draw Rectangle</param>
    protected void DrawRaisedBorder(Graphics g, Rectangle rect)
    {
        // Pen 0 draws the left and top edges and pen 1 draws the right and bottom. A Lowered style
        // therefore darkens the top-left for a sunken look, and any other style lightens it for a
        // raised look.
        using (Pen shadowPen = this.CreateEdgePen(0))
        {
            g.DrawLine(shadowPen, rect.Left, rect.Bottom, rect.Left, rect.Top);
            g.DrawLine(shadowPen, rect.Left, rect.Top, rect.Right, rect.Top);
        }
        using (Pen highlightPen = this.CreateEdgePen(1))
        {
            g.DrawLine(highlightPen, rect.Right, rect.Top, rect.Right, rect.Bottom);
            g.DrawLine(highlightPen, rect.Right, rect.Bottom, rect.Left, rect.Bottom);
        }
    }

    /// <summary>
    /// Draws a single bevel border
    /// </summary>
    /// <param name="g">Graphics</param>
    /// <param name="rect">Draw Rectangle</param>
    protected void DrawSunkenBorder(Graphics g, Rectangle rect)
    {
        // Draws the frame twice, one pixel apart. With Width 100 and Height 50, OnPaint passes
        // (1,1,98,48): pen 1 covers x 1–99 and y 1–49, then pen 0 covers x 0–98 and y 0–48. The
        // result is a two-tone etched outline.
        using (Pen borderPen = this.CreateEdgePen(1))
        {
            g.DrawRectangle(borderPen, rect);
        }
        // Only the local copy changes. Because pen 0 is drawn second, it sits on top where the two
        // outlines cross.
        rect = new Rectangle(rect.Left - 1, rect.Top - 1, rect.Width, rect.Height);
        using (Pen styledPen = this.CreateEdgePen(0))
        {
            g.DrawRectangle(styledPen, rect);
        }
    }

    /// <summary>
    /// Draws a single pen line
    /// </summary>
    protected void DrawEdgeLine(Pen pen, Graphics g, int nStartPointX, int nStartPointY, int nEndPointX, int nEndPointY)
    {
        g.DrawLine(pen, nStartPointX, nStartPointY, nEndPointX, nEndPointY);
    }

    /// <summary>
    /// Draws a dotted border line
    /// </summary>
    protected void DrawDesignBorder(Graphics g, Rectangle rect)
    {
        // The try/finally disposes the pen even if drawing throws.
        Pen pen = new Pen(Color.Black);
        try
        {
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            g.DrawRectangle(pen, rect);
        }
        finally
        {
            pen.Dispose();
        }
    }

    #endregion Darw Bevel

    #region Override

    protected override void OnPaint(PaintEventArgs pe)
    {
        // The base call raises the Paint event first, so the edge is drawn over anything the
        // handlers paint.
        base.OnPaint(pe);
        switch (this.m_edgeSide)
        {
            case EdgeSide.All:
                // Width - 1 because Rectangle.Right is Left + Width, and the last pixel column of
                // a 100-wide control is 99. This keeps the right and bottom lines inside the
                // client area.
                this.DrawRaisedBorder(pe.Graphics, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                break;
            case EdgeSide.Frame:
                // Inset by one so that the shifted second frame starts at 0,0 and the first frame
                // ends on the last column and row.
                this.DrawSunkenBorder(pe.Graphics, new Rectangle(1, 1, this.Width - 2, this.Height - 2));
                break;
            case EdgeSide.Top:
                // In each single-edge case, pen 0 draws one line and pen 1 draws the line next to
                // it. Pen 0 takes the outer line for Top and Left and the inner line for Bottom
                // and Right. With Height 50, the Bottom lines fall on rows 48 and 49.
                using (Pen Pen1 = this.CreateEdgePen(0))
                {
                    this.DrawEdgeLine(Pen1, pe.Graphics, 0, 0, this.Width, 0);
                }

                using (Pen Pen2 = this.CreateEdgePen(1))
                {
                    this.DrawEdgeLine(Pen2, pe.Graphics, 0, 1, this.Width, 1);
                }
                break;
            case EdgeSide.Bottom:
                using (Pen Pen1 = this.CreateEdgePen(0))
                {
                    this.DrawEdgeLine(Pen1, pe.Graphics, 0, this.Height - 2, this.Width, this.Height - 2);
                }
                using (Pen Pen2 = this.CreateEdgePen(1))
                {
                    this.DrawEdgeLine(Pen2, pe.Graphics, 0, this.Height - 1, this.Width, this.Height - 1);
                }
                break;
            case EdgeSide.Left:
                using (Pen Pen1 = this.CreateEdgePen(0))
                {
                    this.DrawEdgeLine(Pen1, pe.Graphics, 0, 0, 0, this.Height);
                }
                using (Pen Pen2 = this.CreateEdgePen(1))
                {
                    this.DrawEdgeLine(Pen2, pe.Graphics, 1, 0, 1, this.Height);
                }
                break;
            case EdgeSide.Right:
                using (Pen Pen1 = this.CreateEdgePen(0))
                {
                    this.DrawEdgeLine(Pen1, pe.Graphics, this.Width - 2, 0, this.Width - 2, this.Height);
                }
                using (Pen Pen2 = this.CreateEdgePen(1))
                {
                    this.DrawEdgeLine(Pen2, pe.Graphics, this.Width - 1, 0, this.Width - 1, this.Height);
                }
                break;
            case EdgeSide.None:
                // DesignMode is true only inside a designer, so this case shows the control's
                // bounds while the form is being edited.
                if (this.DesignMode)
                {
                    this.DrawDesignBorder(pe.Graphics, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                }
                break;
            default:
                break;
        }
    }

    #endregion Override

    #region Variable&Property

    /// <summary>
    /// Get and set Border Style
    /// </summary>
    [System.ComponentModel.Category("Bevel"),
    System.ComponentModel.Description("How to draw edge")]
    public BorderStyle2 EdgeStyle
    {
        get
        {
            return this.m_edgeStyle;
        }
        set
        {
            this.m_edgeStyle = value;
            // Repaints immediately even when the new value equals the old one; the other three
            // setters behave the same way.
            this.Refresh();
        }
    }

    /// <summary>
    /// Not initialised, so it holds the enum's zero value until EdgeStyle is set.
    /// </summary>
    private BorderStyle2 m_edgeStyle;

    /// <summary>
    /// Get And Set the Where Draw Border
    /// </summary>
    [System.ComponentModel.Category("Bevel"),
    System.ComponentModel.Description("Where to draw edge")]
    public EdgeSide EdgeSide
    {
        get
        {
            return this.m_edgeSide;
        }
        set
        {
            this.m_edgeSide = value;
            this.Refresh();
        }
    }
    /// <summary>
    /// A value that matches no case reaches the default branch and draws nothing.
    /// </summary>
    private EdgeSide m_edgeSide;

    /// <summary>
    /// Get and Set the highlight Color
    /// </summary>
    [System.ComponentModel.Category("Bevel"),
    System.ComponentModel.Browsable(true)]
    public Color HighlightColor
    {
        get
        {
            return this.m_highlightColor;
        }
        set
        {
            this.m_highlightColor = value;
            this.Refresh();
        }
    }
    private Color m_highlightColor = SystemColors.ButtonHighlight;

    /// <summary>
    /// Get and Set the Shadow Color
    /// </summary>
    [System.ComponentModel.Category("Bevel"),
    System.ComponentModel.Browsable(true)]
    public Color ShadowColor
    {
        get
        {
            return this.m_shadowColor;
        }
        set
        {
            this.m_shadowColor = value;
            this.Refresh();
        }
    }
    private Color m_shadowColor = SystemColors.ButtonShadow;
    #endregion Variable&Property
}
