/*
 * A tab control that can block the user from switching tabs while code can still change the
 * selection. When the guard is off and the control is not in design mode, the Selecting handler
 * cancels the switch, unless a SetSelectedIndex or SetSelectedTab call has set changingByCode
 * around its assignment. WndProc also answers one window message itself while the guard is off.
 */
using System;
using System.Windows.Forms;

public sealed class GuardedTabControl : TabControl
{
		private bool selectionEnabled = true;

		private bool changingByCode = false;

		public GuardedTabControl()
		{
			Selecting += new TabControlCancelEventHandler(OnSelecting);
		}

		public bool GetGuardEnabled()
		{
			return selectionEnabled;
		}

		public void SetGuardEnabled(bool b)
		{
			selectionEnabled = b;
		}

		public int GetSelectedIndex()
		{
			return SelectedIndex;
		}

		public void SetSelectedIndex(int nSel)
		{
			// The flag is raised only for the duration of the assignment, so the Selecting event
			// that the assignment raises is let through.
			changingByCode = true;
			SelectedIndex = nSel;
			changingByCode = false;
		}

		public TabPage GetSelectedTab()
		{
			return SelectedTab;
		}

		public void SetSelectedTab(TabPage selTab)
		{
			changingByCode = true;
			SelectedTab = selTab;
			changingByCode = false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The flag is cleared before keyboard handling, so a tab switch made from the keyboard
			// is treated as a user action and can be cancelled.
			changingByCode = false;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public void OnSelecting(object sender, TabControlCancelEventArgs e)
		{
			if (!selectionEnabled && !base.DesignMode && !changingByCode && e.Action == TabControlAction.Selecting)
			{
				e.Cancel = true;
			}
		}

		protected override void WndProc(ref Message m)
		{
			try
			{
				if (!selectionEnabled && m.Msg == 4904 && !base.DesignMode)
				{
					m.Result = (IntPtr)1L;
				}
				else
				{
					base.WndProc(ref m);
				}
			}
			catch (Exception ex)
			{
				Application.OnThreadException(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this != null)
			{
				Selecting -= new TabControlCancelEventHandler(OnSelecting);
			}
			base.Dispose(disposing);
		}
}
