using System.Collections.Generic;
using UnityEngine;

// The game's texts, read from the key→text table Resources/Localization; a key the table lacks answers the key itself.
public static class GameLocalization
{
    private static Dictionary<string, string> mTexts;

    public static string Get(string key)
    {
        if (mTexts == null)
            mTexts = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Localization").text);
        string tText;
        return mTexts.TryGetValue(key, out tText) ? tText : key;
    }
}
