/// <summary>
/// Lookup outcome; VerifyFailed, the zero value, is a new state's default.
/// </summary>
internal enum VerificationStatus
{
	VerifyFailed,
	NotExistsInAres,
	ExistsInAres
}
