/// <summary>
/// Has no members; being static, it can never be instantiated.
/// </summary>
internal static class Caches
{
}
