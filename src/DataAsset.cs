using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// A data asset that the scenes held (item table, levels, orders, shop levels, present rates).
/// Its serialized values ship as Data/&lt;class name&gt;.json, an object keyed by public field name;
/// enums are written by name (numbers work too) and members left out keep their defaults.
/// </summary>
public class DataAsset : DataClassBase
{
    private static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>
    /// Fills the public fields named in the JSON, as the engine loaded the serialized values.
    /// </summary>
    public void LoadFrom(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            foreach (JsonProperty member in doc.RootElement.EnumerateObject())
            {
                FieldInfo field = GetType().GetField(member.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    field.SetValue(this, member.Value.Deserialize(field.FieldType, OPTIONS));
                }
            }
        }
    }

    /// <summary>
    /// A new T filled from dataDir/T.json.
    /// </summary>
    public static T Load<T>(string dataDir) where T : DataAsset, new()
    {
        T asset = new T();
        asset.LoadFrom(File.ReadAllText(Path.Combine(dataDir, typeof(T).Name + ".json")));
        return asset;
    }
}
