// Stand-in for the PreciseLocale plugin (native device locale), read from .NET's current culture.
using System.Globalization;

public static class PreciseLocale
{
    public static string GetLanguageID()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        if (string.IsNullOrEmpty(culture.Name))
        {
            return "en_US";
        }
        string id = culture.Name.Replace('-', '_');
        if (culture.IsNeutralCulture)
        {
            string region = CultureInfo.CreateSpecificCulture(culture.Name).Name;
            id = string.IsNullOrEmpty(region) ? id : region.Replace('-', '_');
        }
        return id;
    }

    public static string GetLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        return string.IsNullOrEmpty(culture.Name) ? "en" : culture.TwoLetterISOLanguageName;
    }
}
