/// <summary>
/// Indices into Locale's long language list (Locale.ResetLanguageDataListLong), in its order.
/// </summary>
public enum ESupportedLanguages
{
    English = 0,
    German,
    French,
    Italian,
    Spanish,
    Russian,
    BrazilianPortuguese,
    SimplifiedChinese,
    TraditionalChinese,
    Japanese,
    Norwegian,
    Polish,
    Swedish,
    Danish,
    Dutch
}
