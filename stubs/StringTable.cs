// Stand-in for the program's hidden string table: it decodes nothing and gives each id a distinct name.

/// <summary>
/// gn(-1172029816) gives "s1172029816": "s" and the id's digits without the sign.
/// </summary>
internal static class StringTable
{
    public static string gn(int id)
    {
        return "s" + System.Math.Abs((long)id).ToString();
    }
}
