/// <summary>
/// The licence values from the settings that decide which rows DataImporter keeps.
/// </summary>
internal sealed class LicenseRecord
{
	private readonly AppSettings settings;

	public LicenseRecord(AppSettings settings)
	{
		this.settings = settings;
	}

	public string GetLicenseKey()
	{
		return settings.Get("LicenseKey");
	}

	public bool GetIsEnabled()
	{
		return bool.Parse(settings.Get("LicenseEnabled"));
	}

	public bool GetIsSynced()
	{
		return bool.Parse(settings.Get("LicenseSynced"));
	}
}
