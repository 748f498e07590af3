// Stand-in for NGUI's Localization: only the current language name.
public static class Localization
{
    public static string language { get; set; }
}
