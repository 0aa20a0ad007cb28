/// <summary>
/// The lookup result of the address being verified, shared by VerificationForm and its session.
/// </summary>
internal sealed class VerificationState
{
	/// <summary>
	/// Starts as VerifyFailed, the enum's zero value, until SetStatus runs.
	/// </summary>
	private VerificationStatus status;

	/// <summary>
	/// Every text field starts empty rather than null, so a state read before any lookup gives
	/// empty strings.
	/// </summary>
	private string message = string.Empty;

	private string name = string.Empty;

	private string postalCode = string.Empty;

	private string address = string.Empty;

	private string chomeName = string.Empty;

	/// <summary>
	/// Lowercase hex SHA-1 of the address name, set on each DownloadSession.LookupCache;
	/// ApplyResult leaves it out of the row and the cache.
	/// </summary>
	private string hash = string.Empty;

	public VerificationStatus GetStatus()
	{
		return status;
	}

	public void SetStatus(VerificationStatus value)
	{
		status = value;
	}

	public string GetMessage()
	{
		return message;
	}

	public void SetMessage(string value)
	{
		message = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string GetPostalCode()
	{
		return postalCode;
	}

	public void SetPostalCode(string value)
	{
		postalCode = value;
	}

	public string GetAddress()
	{
		return address;
	}

	public void SetAddress(string value)
	{
		address = value;
	}

	public string GetChomeName()
	{
		return chomeName;
	}

	public void SetChomeName(string value)
	{
		chomeName = value;
	}

	public string GetHash()
	{
		return hash;
	}

	public void SetHash(string value)
	{
		hash = value;
	}
}
