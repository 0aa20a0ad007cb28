/*
 * Builds several custom Windows Forms controls and two lookup lists directly, then checks painted
 * pixels, panel visibility and colours, cancelled selections, cipher output and lookup results.
 * Protected handlers are invoked through TestSupport's reflection helpers, so no real mouse or
 * keyboard input is needed. The assembly attribute turns off parallel test runs for every test
 * class, which keeps tests that share TestSupport's static lists, open forms and the default web
 * proxy from overlapping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ControlsTests
{
    /// <summary>
    /// Renders the control at its own size into a new bitmap, which the caller disposes;
    /// DrawToBitmap paints a control that was never placed on a form.
    /// </summary>
    private static Bitmap Paint(BevelControl control)
    {
        Bitmap bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
        return bitmap;
    }

    [Fact]
    public void BevelControlDrawsTheChosenSideInTheStylesColours()
    {
        BevelControl control = new BevelControl();
        control.Size = new Size(20, 10);
        control.BackColor = Color.White;
        control.HighlightColor = Color.Red;
        control.ShadowColor = Color.Blue;
        control.EdgeSide = EdgeSide.Top;
        control.EdgeStyle = BorderStyle2.Lowered;
        using (Bitmap bitmap = Paint(control))
        {
            // At x 5 a lowered top edge is two pixels deep: the shadow colour in row 0, the
            // highlight in row 1, and row 5 keeps the back colour.
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(5, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(5, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
        }
        control.EdgeSide = EdgeSide.Right;
        control.EdgeStyle = BorderStyle2.Flat;
        using (Bitmap bitmap = Paint(control))
        {
            // A flat right edge puts the highlight in column 18 and the shadow in the outer column
            // 19; the top row now shows back colour, so only the chosen side is drawn.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(18, 5).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(19, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 0).ToArgb());
        }
    }

    [Fact]
    public void LinkBarRaisesActivatedShowsEdgesOnHoverAndTheDisabledIcon()
    {
        using (Form form = new Form())
        {
            LinkBar link = new LinkBar();
            form.Controls.Add(link);
            form.Show();
            int activated = 0;
            link.AddActivated((sender, e) => activated++);
            // panel2 and panel5 are private fields read by reflection; panel5 is the edge that
            // hover shows.
            Panel panel = (Panel)TestSupport.Field(link, "panel2");
            Control edge = (Control)TestSupport.Field(link, "panel5");
            Assert.False(edge.Visible);

            TestSupport.Raise(panel, "OnMouseEnter", EventArgs.Empty);
            Assert.True(edge.Visible);
            Assert.Equal(link.GetBorderColor(), panel.BackColor);

            // A click on the title label fires Activated once and also restores the unhovered
            // look: edge hidden, panel back colour back to GetBackColor.
            TestSupport.Raise(link.titleLabel, "OnClick", EventArgs.Empty);
            Assert.Equal(1, activated);
            Assert.False(edge.Visible);
            Assert.Equal(link.GetBackColor(), panel.BackColor);

            link.Enabled = false;
            Assert.True(link.disabledIcon.Visible);
        }
    }

    [Fact]
    public void GuardedTabControlCancelsUserSelectionButNotCodeSelection()
    {
        using (Form form = new Form())
        {
            GuardedTabControl tabs = new GuardedTabControl();
            tabs.TabPages.Add(new TabPage("one"));
            tabs.TabPages.Add(new TabPage("two"));
            form.Controls.Add(tabs);
            form.Show();
            tabs.SetGuardEnabled(false);

            // With the guard set to false, a Selecting event built as if from the user is
            // cancelled, yet SetSelectedIndex from code still moves to page 1.
            TabControlCancelEventArgs user = new TabControlCancelEventArgs(tabs.TabPages[1], 1, false, TabControlAction.Selecting);
            tabs.OnSelecting(tabs, user);
            Assert.True(user.Cancel);

            tabs.SetSelectedIndex(1);
            Assert.Equal(1, tabs.GetSelectedIndex());

            tabs.SetGuardEnabled(true);
            TabControlCancelEventArgs allowed = new TabControlCancelEventArgs(tabs.TabPages[0], 0, false, TabControlAction.Selecting);
            tabs.OnSelecting(tabs, allowed);
            Assert.False(allowed.Cancel);
        }
    }

    [Fact]
    public void StringCipherRoundTripsAndRefusesUndecodableInput()
    {
        Assert.Equal("key 1", StringCipher.Decrypt(StringCipher.Encrypt("key 1")));
        Assert.Equal(string.Empty, StringCipher.Decrypt("not base64!"));
        // EncodeChars writes each character's decimal code in turn: 'A' is 65 and 'B' is 66,
        // giving 6566; null gives an empty string.
        Assert.Equal("6566", StringCipher.EncodeChars("AB"));
        Assert.Equal(string.Empty, StringCipher.EncodeChars(null));
    }

    [Fact]
    public void ScheduleListFindsTheSlotHoldingATimeEndsIncluded()
    {
        DateTime noon = new DateTime(2026, 1, 1, 12, 0, 0);
        ScheduleList list = new ScheduleList();
        list.Add(new TimeSlot(noon.AddHours(-2), noon.AddHours(-1)));
        list.Add(new TimeSlot(noon, noon.AddHours(1)));
        // Slots run 10:00 to 11:00 and 12:00 to 13:00; both 12:00 and 13:00 fall in the second, so
        // both ends count, while 11:30 lies in the gap and finds nothing.
        Assert.Same(list[1], list.FindSlot(noon));
        Assert.Same(list[1], list.FindSlot(noon.AddHours(1)));
        Assert.Null(list.FindSlot(noon.AddMinutes(-30)));
        Assert.Null(new ScheduleList().FindCurrentSlot());
    }

    [Fact]
    public void ColumnListFindsColumnsWhateverTheCase()
    {
        ColumnList list = new ColumnList();
        list.Add(new ColumnInfo("Title", "string"));
        list.Add(new ColumnInfo("Port", "int"));
        // Lookup ignores case, so PORT finds Port; an unknown name gives null and a null name
        // throws.
        Assert.Same(list[1], list.FindColumn("PORT"));
        Assert.Null(list.FindColumn("missing"));
        Assert.Throws<NullReferenceException>(() => list.FindColumn(null));
    }
}
