/*
 * Holds extra item properties parsed from a JSON object string, with a field-by-field copy and a
 * fixed debug string.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections;

public class GeniricPropertyDataExtension
{
    public string person;
    public int version;
    public string basicType;
    public string colorType;
    public string tag;
    public string scene;
    public int lockDefault;

    public GeniricPropertyDataExtension()
    {
    }

    public GeniricPropertyDataExtension(string pId)
    {
        // For null or empty input, every field keeps its type default, so version is 0 here, not
        // the 1 used when the JSON lacks that key.
        if (string.IsNullOrEmpty(pId)) {
            return;
        }
        JsonData j = JsonMapper.ToObject(pId);
        // Each key is read only if present; a missing string key becomes an empty string, a
        // missing version becomes 1 and a missing lockDefault becomes 0.
        person    = ((IDictionary)j).Contains("person") ? j["person"].GetString() : string.Empty;
        version   = ((IDictionary)j).Contains("version") ? (int) j["version"] : 1;
        basicType = ((IDictionary)j).Contains("basicType") ? j["basicType"].GetString() : string.Empty;
        colorType = ((IDictionary)j).Contains("colorType") ? j["colorType"].GetString() : string.Empty;
        tag = ((IDictionary)j).Contains("tag") ? j["tag"].GetString() : string.Empty;
        scene = ((IDictionary)j).Contains("scene") ? j["scene"].GetString() : string.Empty;
        lockDefault = ((IDictionary)j).Contains("lockDefault") ? (int)j["lockDefault"] : 0;
    }

    /// <summary>
    /// Returns a new instance with all seven fields copied; the copy shares the string references,
    /// which cannot be modified in place.
    /// </summary>
    public object Clone()
    {
        return new GeniricPropertyDataExtension
            {
                person = person,
                version = version,
                basicType = basicType,
                colorType = colorType,
                tag = tag,
                scene = scene,
                lockDefault = lockDefault
            };
    }

    public override string ToString()
    {
        // The text uses the literals id and type, not field values, so it is the same for every
        // instance.
        return string.Format("[ExtensionPropertyData: Id={0}, Type={1}]",
                             "id", "type");
    }
}
