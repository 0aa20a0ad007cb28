/// <summary>
/// The options ReminderForm holds; it carries no data of its own.
/// </summary>
internal sealed class ActivationChecker
{
}
