using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// Gives the texts of the current language by key. The texts ship with the game as data files
/// (Localization/&lt;language&gt;.json, embedded); a language without a file uses English.
/// </summary>
public class LocalizationService : MonoSingleton<LocalizationService>
{
    private const string DEFAULT_LANGUAGE = "English";

    private string _localization = DEFAULT_LANGUAGE;
    private Dictionary<string, string> _texts;

    /// <summary>
    /// The language name set by the settings (English, Hindi, Tamil, Telugu, Malayalam, Kannada).
    /// </summary>
    public string Localization
    {
        get { return _localization; }
        set
        {
            _localization = value;
            _texts = null;
        }
    }

    /// <summary>
    /// The text of the key, or "[ERROR KEY key]" for a key the texts do not have.
    /// </summary>
    public string GetTextByKey(string key)
    {
        if (_texts == null)
        {
            _texts = LoadTexts(_localization) ?? LoadTexts(DEFAULT_LANGUAGE);
        }
        string text;
        if (key != null && _texts.TryGetValue(key, out text))
        {
            return text;
        }
        return "[ERROR KEY " + key + "]";
    }

    private static Dictionary<string, string> LoadTexts(string language)
    {
        using (Stream stream = typeof(LocalizationService).Assembly.GetManifestResourceStream("Localization." + language + ".json"))
        {
            return stream == null ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
        }
    }
}
