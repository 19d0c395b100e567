using System;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Helpers shared by the game scripts.
/// </summary>
public static class Utility
{
    // Star slots per star type: levels 1-5 show 1-5 silver stars, levels 6-10 show 1-5 gold stars.
    private const int STARS_PER_TYPE = 5;

    // Country of each jersey, by jersey id (the index of the jersey picture).
    private static readonly string[] _jerseyCountries =
    {
        "India", "Australia", "England", "Pakistan", "South Africa",
        "New Zealand", "Sri Lanka", "West Indies", "Bangladesh", "Afghanistan"
    };

    /// <summary>
    /// The text of a JSON value: trim is taken off both ends, and a quoted JSON string is also
    /// unescaped. JSON null gives null; any other value comes back as it is.
    /// </summary>
    public static string JSONToString(string json, string trim)
    {
        if (json == null || json == "null")
        {
            return null;
        }
        if (trim.Length > 0 && json.Length >= 2 * trim.Length
            && json.StartsWith(trim, StringComparison.Ordinal) && json.EndsWith(trim, StringComparison.Ordinal))
        {
            return trim == "\"" ? JsonSerializer.Deserialize<string>(json) : json.Substring(trim.Length, json.Length - 2 * trim.Length);
        }
        return json;
    }

    /// <summary>
    /// The name of the star sprite for a star level: "Silver" up to level 5, "Gold" above.
    /// </summary>
    public static string GetPlayerStarType(int starLevel)
    {
        return starLevel > STARS_PER_TYPE ? "Gold" : "Silver";
    }

    /// <summary>
    /// How many stars a star level shows (0 to 5).
    /// </summary>
    public static int GetPlayerStarCount(int starLevel)
    {
        if (starLevel <= 0)
        {
            return 0;
        }
        if (starLevel > 2 * STARS_PER_TYPE)
        {
            return STARS_PER_TYPE;
        }
        return (starLevel - 1) % STARS_PER_TYPE + 1;
    }

    /// <summary>
    /// Coins with thousands separators, e.g. 1500 gives "1,500".
    /// </summary>
    public static string CurrencyStringConvertor(long value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The country of a jersey id, or an empty string for an id with no country.
    /// </summary>
    public static string GetCountryNameFromJerseyId(int id)
    {
        return id >= 0 && id < _jerseyCountries.Length ? _jerseyCountries[id] : string.Empty;
    }

    /// <summary>
    /// The distance between two points on the ground plane (x and z; the height is left out).
    /// </summary>
    public static float GetDistance2D(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return (float)Math.Sqrt(dx * dx + dz * dz);
    }
}
