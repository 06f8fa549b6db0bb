/// <summary>
/// Reads a user's data string, written as "kills=12;deaths=3".
/// </summary>
public class DataTranslator
{
    private const string KILLS_KEY = "kills";
    private const string DEATHS_KEY = "deaths";

    public static int DataToKills(string data)
    {
        return ValueFromData(data, KILLS_KEY);
    }

    public static int DataToDeaths(string data)
    {
        return ValueFromData(data, DEATHS_KEY);
    }

    /// <summary>
    /// A missing or unreadable value counts as 0.
    /// </summary>
    private static int ValueFromData(string data, string key)
    {
        foreach (string part in (data ?? "").Split(';'))
        {
            string[] pair = part.Split('=');
            int value;
            if (pair.Length == 2 && pair[0].Trim() == key && int.TryParse(pair[1].Trim(), out value))
            {
                return value;
            }
        }
        return 0;
    }
}
