/// <summary>
/// Nests TextUtils, whose Replace calls string.Replace for every occurrence.
/// </summary>
internal static class DataComparer
{
	internal static class TextUtils
	{
		public static string Replace(string text, string oldValue, string newValue)
		{
			return text.Replace(oldValue, newValue);
		}
	}
}
