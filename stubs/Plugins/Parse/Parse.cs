// Stand-in for the Parse SDK for Unity 1.x (Parse): there is no Parse server. Saved objects are kept in a file that
// outlives the run, as a server does (FANTASY_JOURNEY_CLOUD, else cloud.json in the saved-data folder; save folders
// that name one file are devices of one server), one table per class name, and queries are answered from what was
// saved, as fresh objects whose numbers come back as long/double, as they do from the server. Every task is already
// complete when returned (a query for one object that matches nothing is faulted with ParseException ObjectNotFound,
// as the SDK's is).
// Continuations that the game adds with ContinueWith run on TaskScheduler.Current (the thread pool unless the host
// runs the game on a scheduler of its own), as with the real SDK, so the store and each object lock their data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    public class ParseObject : IEnumerable<KeyValuePair<string, object>>
    {
        // Saved rows per class name, in the order they were first saved, as last read from the file.
        private static readonly Dictionary<string, List<ParseObject>> Tables = new Dictionary<string, List<ParseObject>>();
        private static int lastObjectId;

        private readonly string className;
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            this.className = className;
        }

        public string ObjectId { get; private set; }

        // Only objects made without data (which the game never makes) would lack it.
        public bool IsDataAvailable { get { return true; } }

        public object this[string key]
        {
            get { lock (data) return data[key]; }
            set { lock (data) data[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            lock (data) return data.ContainsKey(key);
        }

        public void Remove(string key)
        {
            lock (data) data.Remove(key);
        }

        // A missing key throws KeyNotFoundException; numbers convert to the asked type, as Parse's Get<T> does.
        public T Get<T>(string key)
        {
            var value = this[key];
            if (value is T) return (T)value;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            lock (data) return data.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className, new List<KeyValuePair<string, object>>());
        }

        // Stores a copy of the object's data; a new object gets its id here.
        public Task SaveAsync()
        {
            lock (Tables)
            {
                Load();
                if (ObjectId == null) ObjectId = "o" + (++lastObjectId).ToString("D9");
                var table = Table(className);
                var row = table.FirstOrDefault(r => r.ObjectId == ObjectId);
                if (row == null)
                {
                    row = new ParseObject(className) { ObjectId = ObjectId };
                    table.Add(row);
                }
                row.CopyFrom(this);
                Store();
            }
            return Task.CompletedTask;
        }

        // The file: a list of rows, each its class name, its id and its values by kind, which come back as saved.
        private sealed class Row
        {
            public string Class { get; set; }
            public string Id { get; set; }
            public Dictionary<string, long> Whole { get; set; }
            public Dictionary<string, double> Real { get; set; }
            public Dictionary<string, string> Text { get; set; }
        }

        private static string CloudFile
        {
            get
            {
                var file = Environment.GetEnvironmentVariable("FANTASY_JOURNEY_CLOUD");
                if (!string.IsNullOrEmpty(file)) return file;
                var dir = Environment.GetEnvironmentVariable("FANTASY_JOURNEY_DATA");
                return Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "save") : dir, "cloud.json");
            }
        }

        private static void Load()
        {
            Tables.Clear();
            lastObjectId = 0;
            if (!File.Exists(CloudFile)) return;
            foreach (var saved in JsonSerializer.Deserialize<List<Row>>(File.ReadAllText(CloudFile)))
            {
                var row = new ParseObject(saved.Class) { ObjectId = saved.Id };
                foreach (var pair in saved.Whole) row.data[pair.Key] = pair.Value;
                foreach (var pair in saved.Real) row.data[pair.Key] = pair.Value;
                foreach (var pair in saved.Text) row.data[pair.Key] = pair.Value;
                Table(row.className).Add(row);
                lastObjectId = Math.Max(lastObjectId, int.Parse(row.ObjectId.Substring(1)));
            }
        }

        // A class's rows, a new table on its first row.
        private static List<ParseObject> Table(string className)
        {
            List<ParseObject> table;
            if (!Tables.TryGetValue(className, out table)) Tables[className] = table = new List<ParseObject>();
            return table;
        }

        private static void Store()
        {
            var rows = Tables.Values.SelectMany(table => table).Select(row => new Row
            {
                Class = row.className,
                Id = row.ObjectId,
                Whole = row.data.Where(p => p.Value is long).ToDictionary(p => p.Key, p => (long)p.Value),
                Real = row.data.Where(p => p.Value is double).ToDictionary(p => p.Key, p => (double)p.Value),
                Text = row.data.Where(p => !(p.Value is long || p.Value is double)).ToDictionary(p => p.Key, p => p.Value?.ToString())
            }).ToList();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(CloudFile)));
            File.WriteAllText(CloudFile, JsonSerializer.Serialize(rows, new JsonSerializerOptions { WriteIndented = true }));
        }

        private void CopyFrom(ParseObject source)
        {
            var values = source.ToList();
            lock (data)
            {
                data.Clear();
                foreach (var pair in values) data[pair.Key] = AsFromServer(pair.Value);
            }
        }

        // Numbers travel as JSON numbers: whole ones come back as long, others as double.
        private static object AsFromServer(object value)
        {
            if (value is int || value is short || value is byte || value is uint) return Convert.ToInt64(value);
            if (value is float) return Convert.ToDouble(value);
            return value;
        }

        internal static List<ParseObject> Find(string className, List<KeyValuePair<string, object>> conditions)
        {
            lock (Tables)
            {
                Load();
                List<ParseObject> table;
                if (!Tables.TryGetValue(className, out table)) return new List<ParseObject>();
                return table.Where(row => conditions.All(c => Equals(row.ValueOf(c.Key), AsFromServer(c.Value))))
                    .Select(row =>
                    {
                        var copy = new ParseObject(className) { ObjectId = row.ObjectId };
                        copy.CopyFrom(row);
                        return copy;
                    })
                    .ToList();
            }
        }

        private object ValueOf(string key)
        {
            if (key == "objectId") return ObjectId;
            object value;
            lock (data) data.TryGetValue(key, out value);
            return value;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;
        private readonly List<KeyValuePair<string, object>> conditions;

        internal ParseQuery(string className, List<KeyValuePair<string, object>> conditions)
        {
            this.className = className;
            this.conditions = conditions;
        }

        // Queries are immutable: each condition gives a new query.
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            var more = new List<KeyValuePair<string, object>>(conditions) { new KeyValuePair<string, object>(key, value) };
            return new ParseQuery<T>(className, more);
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return Task.FromResult(ParseObject.Find(className, conditions).Cast<T>());
        }

        public Task<T> FirstAsync()
        {
            var first = ParseObject.Find(className, conditions).Cast<T>().FirstOrDefault();
            if (first == null)
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound,
                    "No results matched the query."));
            return Task.FromResult(first);
        }
    }

    public class ParsePush
    {
        // Every push sent, for whoever wants to see them (there are no devices to deliver to).
        public static readonly List<ParsePush> Sent = new List<ParsePush>();

        public IEnumerable<string> Channels { get; set; }
        public string Alert { get; set; }

        public Task SendAsync()
        {
            lock (Sent) Sent.Add(this);
            Debug.Log("Parse: push \"" + Alert + "\" to " + string.Join(",", Channels ?? Enumerable.Empty<string>()));
            return Task.CompletedTask;
        }
    }

    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            ObjectNotFound = 101
        }

        public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }
}
