using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Unlocked achievements. The counters Grandmaster, Gamer and Journalist unlock at 3, 100 and 5.
/// The Prodigy flag is named "Hunter" wherever a name is used.
/// </summary>
[Serializable]
public class Achievements
{
    public static readonly string[] Names =
    {
        "Beginner", "Scout", "Expert", "Master", "Grandmaster", "RedHood", "FrogPrince", "ShadowLord",
        "GoldMiner", "Collector", "Gamer", "LazyBoy", "Watchmaker", "Hunter", "Destroyer", "Journalist", "Genius"
    };

    public string BaseUrl = "https://example.com/achievements/";

    public bool Beginner;
    public bool Scout;
    public bool Expert;
    public bool Master;
    public bool RedHood;
    public bool FrogPrince;
    public bool ShadowLord;
    public bool GoldMiner;
    public bool Collector;
    public bool LazyBoy;
    public bool Watchmaker;
    public bool Prodigy;
    public bool Destroyer;
    public bool Genius;

    public int Grandmaster;
    public int Gamer;
    public int Journalist;

    public bool IsUnlocked(string name)
    {
        switch (name)
        {
            case "Grandmaster":
                return Grandmaster >= 3;
            case "Gamer":
                return Gamer >= 100;
            case "Journalist":
                return Journalist >= 5;
            case "Hunter":
                return Prodigy;
        }

        FieldInfo field = Names.Contains(name) ? typeof(Achievements).GetField(name) : null;
        return field != null && (bool)field.GetValue(this);
    }

    public string GetUrl(string name)
    {
        return BaseUrl + name;
    }

    /// <summary>
    /// "achievement-" plus the lower-case name, or "achievement-empty" for an unknown name.
    /// </summary>
    public string GetSprite(string name)
    {
        return Names.Contains(name) ? "achievement-" + name.ToLower() : "achievement-empty";
    }

    /// <summary>
    /// Writes every flag and counter as "Field=value" joined by ';', e.g. "Beginner=True;Gamer=12".
    /// </summary>
    public string Serialize()
    {
        return string.Join(";", Fields().Select(x => x.Name + "=" + x.GetValue(this)).ToArray());
    }

    /// <summary>
    /// Reads the Serialize format. Missing or unreadable values are left locked, so "" locks all.
    /// </summary>
    public void Deserialize(string raw)
    {
        var pairs = (raw ?? string.Empty).Split(';').Select(x => x.Split('=')).Where(x => x.Length == 2).ToList();

        foreach (FieldInfo field in Fields())
        {
            string[] pair = pairs.LastOrDefault(x => x[0] == field.Name);
            bool flag;
            int count;

            if (field.FieldType == typeof(bool))
            {
                field.SetValue(this, pair != null && bool.TryParse(pair[1], out flag) && flag);
            }
            else
            {
                field.SetValue(this, pair != null && int.TryParse(pair[1], out count) ? count : 0);
            }
        }
    }

    private static FieldInfo[] Fields()
    {
        return typeof(Achievements).GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.FieldType == typeof(bool) || x.FieldType == typeof(int)).ToArray();
    }
}
