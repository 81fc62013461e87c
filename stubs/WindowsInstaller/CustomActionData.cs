// Stand-in for DTF's CustomActionData: the key=value;key=value form that an immediate
// custom action hands to a deferred one (a ';' inside a value is written ';;').
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Deployment.WindowsInstaller
{
    public sealed class CustomActionData : IDictionary<string, string>
    {
        readonly Dictionary<string, string> mData = new Dictionary<string, string>();

        public CustomActionData() { }

        public CustomActionData(string keyValueList)
        {
            if (string.IsNullOrEmpty(keyValueList))
                return;
            var pair = new StringBuilder();
            for (int i = 0; i <= keyValueList.Length; i++)
            {
                if (i < keyValueList.Length && keyValueList[i] == ';' && i + 1 < keyValueList.Length && keyValueList[i + 1] == ';')
                {
                    pair.Append(';');
                    i++;
                }
                else if (i == keyValueList.Length || keyValueList[i] == ';')
                {
                    string text = pair.ToString();
                    int equals = text.IndexOf('=');
                    if (equals < 0)
                        throw new ArgumentException("Invalid CustomActionData: " + keyValueList);
                    mData[text.Substring(0, equals)] = text.Substring(equals + 1);
                    pair.Clear();
                }
                else
                {
                    pair.Append(keyValueList[i]);
                }
            }
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (var pair in mData)
            {
                if (text.Length > 0)
                    text.Append(';');
                text.Append(pair.Key).Append('=').Append((pair.Value ?? string.Empty).Replace(";", ";;"));
            }
            return text.ToString();
        }

        public string this[string key]
        {
            get { string value; return mData.TryGetValue(key, out value) ? value : null; }
            set { CheckKey(key); mData[key] = value; }
        }

        public void Add(string key, string value) { CheckKey(key); mData.Add(key, value); }

        static void CheckKey(string key)
        {
            if (string.IsNullOrEmpty(key) || key.IndexOfAny(new[] { '=', ';' }) >= 0)
                throw new ArgumentOutOfRangeException("key", "Invalid key: " + key);
        }

        public ICollection<string> Keys { get { return mData.Keys; } }
        public ICollection<string> Values { get { return mData.Values; } }
        public int Count { get { return mData.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool ContainsKey(string key) { return mData.ContainsKey(key); }
        public bool Remove(string key) { return mData.Remove(key); }
        public bool TryGetValue(string key, out string value) { return mData.TryGetValue(key, out value); }
        public void Add(KeyValuePair<string, string> item) { Add(item.Key, item.Value); }
        public void Clear() { mData.Clear(); }
        public bool Contains(KeyValuePair<string, string> item) { return ((ICollection<KeyValuePair<string, string>>)mData).Contains(item); }
        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, string>>)mData).CopyTo(array, arrayIndex); }
        public bool Remove(KeyValuePair<string, string> item) { return ((ICollection<KeyValuePair<string, string>>)mData).Remove(item); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return mData.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
