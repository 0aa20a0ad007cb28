[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class Strings
{
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;
    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        if ((object.ReferenceEquals(resourceMan, null)))
        {
            global::System.Resources.ResourceManager tmpTemplateNamedDoNotTouch = new global::System.Resources.ResourceManager(StringTable.gn(-1172025039), typeof(Strings).Assembly);
            resourceMan = tmpTemplateNamedDoNotTouch;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo GetCulture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo value)
    {
        resourceCulture = value;
    }
}
