// Stand-in for the TabTale framework: StateModel<T>, a model whose data is kept as JSON in PlayerPrefs under the data's state name.
using System.Text.Json;
using UnityEngine;

namespace TabTale
{
    public class StateModel<T> where T : IStateData, new()
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

        protected T _data;

        // Loads the saved data, or starts from new T() when nothing was saved.
        public StateModel()
        {
            _data = new T();
            string key = _data.GetStateName();
            if (PlayerPrefs.HasKey(key))
                _data = JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key), JsonOptions);
        }

        protected bool Save()
        {
            PlayerPrefs.SetString(_data.GetStateName(), JsonSerializer.Serialize(_data, JsonOptions));
            PlayerPrefs.Save();
            return true;
        }
    }
}
