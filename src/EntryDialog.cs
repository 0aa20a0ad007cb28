/*
 * Binds the result table to a read-only grid that selects whole rows; OK sends the current row
 * back through SetRow.
 */
using System.Data;
using System.Windows.Forms;

/// <summary>
/// Shows a QueryResultTable's table in a grid. OK sets the chosen row on it; Cancel leaves it.
/// </summary>
sealed class EntryDialog : Form {
  private DataGridView dataGridView1;
  private Button okButton;
  private Button cancelButton;
  private QueryResultTable resultTable;
  public EntryDialog() {
    InitializeComponent();
  }
  public void SetResultTable(QueryResultTable value) {
    resultTable = value;
    dataGridView1.DataSource = value.GetTable();
  }
  private void OkButton_Click(object sender, System.EventArgs e) {
    // When no row is current, SetRow gets null and the dialog still closes with OK; SetResultTable
    // must run first.
    DataRowView current = dataGridView1.CurrentRow == null ? null : dataGridView1.CurrentRow.DataBoundItem as DataRowView;
    resultTable.SetRow(current == null ? null : current.Row);
    DialogResult = DialogResult.OK;
  }
  private void InitializeComponent() {
    this.dataGridView1 = new DataGridView();
    this.okButton = new Button();
    this.cancelButton = new Button();
    this.dataGridView1.AllowUserToAddRows = false;
    this.dataGridView1.ReadOnly = true;
    this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    this.dataGridView1.Location = new System.Drawing.Point(12, 12);
    this.dataGridView1.Size = new System.Drawing.Size(460, 200);
    this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.okButton.Location = new System.Drawing.Point(304, 222);
    this.okButton.Size = new System.Drawing.Size(80, 27);
    this.okButton.Text = "OK";
    this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.okButton.Click += new System.EventHandler(this.OkButton_Click);
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new System.Drawing.Point(392, 222);
    this.cancelButton.Size = new System.Drawing.Size(80, 27);
    this.cancelButton.Text = "Cancel";
    this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.AcceptButton = this.okButton;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new System.Drawing.Size(484, 261);
    this.Controls.Add(this.dataGridView1);
    this.Controls.Add(this.okButton);
    this.Controls.Add(this.cancelButton);
    this.StartPosition = FormStartPosition.CenterParent;
    this.Text = "Data sets";
  }
}
