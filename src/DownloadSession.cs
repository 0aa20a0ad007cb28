using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// One verification run over the address file (a DataSet XML file whose rows have stname and
/// stcde): looks rows up in what this run already resolved, writes results into the rows and
/// saves the file.
/// </summary>
internal sealed class DownloadSession
{
	private static readonly string[] ResultColumns = { "status", "message", "name", "postalcode", "address", "chomename" };

	private readonly AppContext context;

	private readonly VerificationState state;

	private readonly string path;

	private readonly DataSet dataSet = new DataSet();

	private readonly DataRow[] rows = new DataRow[0];

	private readonly Dictionary<string, string[]> resolved = new Dictionary<string, string[]>();

	private int requestCount;

	public DownloadSession(AppContext context, VerificationState state, string path)
	{
		this.context = context;
		this.state = state;
		this.path = path;
		if (File.Exists(path))
		{
			dataSet.ReadXml(path);
			rows = dataSet.Tables[0].Select();
		}
	}

	public AppContext GetContext()
	{
		return context;
	}

	/// <summary>
	/// Read once, so rows deleted during the run keep their places.
	/// </summary>
	public DataRow[] GetRows()
	{
		return rows;
	}

	/// <summary>
	/// Resets the state for this address and sets its hash; an address and code that this run
	/// already resolved get that result instead.
	/// </summary>
	public void LookupCache(string name, string code)
	{
		Fill(new[] { VerificationStatus.VerifyFailed.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
		using (SHA1 sha1 = SHA1.Create())
		{
			StringBuilder hash = new StringBuilder();
			foreach (byte b in sha1.ComputeHash(Encoding.UTF8.GetBytes(name)))
			{
				hash.Append(b.ToString("x2"));
			}
			state.SetHash(hash.ToString());
		}
		string[] result;
		if (resolved.TryGetValue(name + "\n" + code, out result))
		{
			Fill(result);
		}
	}

	public void ApplyResult(DataRow row)
	{
		string[] result = { state.GetStatus().ToString(), state.GetMessage(), state.GetName(), state.GetPostalCode(), state.GetAddress(), state.GetChomeName() };
		for (int i = 0; i < ResultColumns.Length; i++)
		{
			if (!row.Table.Columns.Contains(ResultColumns[i]))
			{
				row.Table.Columns.Add(ResultColumns[i], typeof(string));
			}
			row[ResultColumns[i]] = result[i];
		}
		resolved[row["stname"] + "\n" + row["stcde"]] = result;
	}

	public void Commit()
	{
		dataSet.WriteXml(path, XmlWriteMode.WriteSchema);
	}

	public int GetRequestCount()
	{
		return requestCount;
	}

	public void SetRequestCount(int value)
	{
		requestCount = value;
	}

	private void Fill(string[] result)
	{
		state.SetStatus((VerificationStatus)System.Enum.Parse(typeof(VerificationStatus), result[0]));
		state.SetMessage(result[1]);
		state.SetName(result[2]);
		state.SetPostalCode(result[3]);
		state.SetAddress(result[4]);
		state.SetChomeName(result[5]);
	}
}
