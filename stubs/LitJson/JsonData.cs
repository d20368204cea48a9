// Stand-in for LitJson (JSON library): JsonData, one parsed JSON value (an object's members are its dictionary entries)
using System.Collections;
using System.Collections.Specialized;
using System.Text.Json;

namespace LitJson
{
    public class JsonData : IDictionary
    {
        private readonly JsonElement element;
        private readonly OrderedDictionary members = new OrderedDictionary();

        internal JsonData(JsonElement element)
        {
            this.element = element;
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in element.EnumerateObject())
                    members[property.Name] = new JsonData(property.Value);
            }
        }

        public JsonData this[string propName]
        {
            get
            {
                // On a value that is not a JSON object, members is empty, so this throws
                // KeyNotFoundException, where LitJson throws InvalidOperationException.
                if (!members.Contains(propName))
                    throw new System.Collections.Generic.KeyNotFoundException(propName);
                return (JsonData)members[propName];
            }
        }

        // Throws InvalidOperationException unless the value is a JSON string.
        public string GetString()
        {
            return element.GetString();
        }

        // Throws unless the value is a JSON number that is an int.
        public static explicit operator int(JsonData data)
        {
            // A value that is not an int throws JsonElement's InvalidOperationException or
            // FormatException here, where LitJson throws InvalidCastException.
            return data.element.GetInt32();
        }

        object IDictionary.this[object key] { get { return members[key]; } set { members[key] = value; } }
        ICollection IDictionary.Keys { get { return members.Keys; } }
        ICollection IDictionary.Values { get { return members.Values; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        bool IDictionary.IsFixedSize { get { return false; } }
        int ICollection.Count { get { return members.Count; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        void IDictionary.Add(object key, object value) { members.Add(key, value); }
        void IDictionary.Clear() { members.Clear(); }
        bool IDictionary.Contains(object key) { return members.Contains(key); }
        void IDictionary.Remove(object key) { members.Remove(key); }
        void ICollection.CopyTo(System.Array array, int index) { members.CopyTo(array, index); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return members.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return members.GetEnumerator(); }
    }
}
