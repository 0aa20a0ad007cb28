using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Heading control: its Text, unless hidden, followed by a dotted line across the rest of its width
/// in the line colour.
/// </summary>
public sealed class HeaderLabel : Control
{
	private Color lineColor = Color.SteelBlue;

	private bool showText = true;

	public HeaderLabel()
	{
		SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
	}

	public void SetLineColor(Color value)
	{
		lineColor = value;
		Invalidate();
	}

	public void SetShowText(bool value)
	{
		showText = value;
		Invalidate();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		int lineStart = 0;
		if (showText && !string.IsNullOrEmpty(Text))
		{
			TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), ForeColor);
			lineStart = TextRenderer.MeasureText(e.Graphics, Text, Font).Width + 2;
		}
		using (Pen pen = new Pen(lineColor))
		{
			pen.DashStyle = DashStyle.Dot;
			e.Graphics.DrawLine(pen, lineStart, Height / 2, Width, Height / 2);
		}
	}
}
