// Stands in for NHapi, which no registry here serves: only what the parsers call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NHapi.Base.Model
{
    public interface IMessage
    {
        /// <summary>
        /// MSH-12 as the message gives it.
        /// </summary>
        string Version { get; }
    }

    /// <summary>
    /// A segment's fields, each a list of repetitions, counted from 1 after the segment name.
    /// </summary>
    public abstract class AbstractSegment
    {
        private readonly List<List<string>> fields = new List<List<string>>();
        private Encoding encoding = Encoding.Default;

        internal void Fill(string[] values, Encoding encoding)
        {
            this.encoding = encoding;
            foreach (string value in values.Skip(1))
            {
                fields.Add(value.Length == 0 ? new List<string>() : value.Split(encoding.Repetition).ToList());
            }
        }

        private List<string> Repetitions(int n)
        {
            while (fields.Count < n) fields.Add(new List<string>());
            return fields[n - 1];
        }

        /// <summary>
        /// Repetition i of field n; asked for at the count, an empty repetition is added.
        /// </summary>
        protected T Get<T>(int n, int i = 0) where T : AbstractType, new()
        {
            List<string> repetitions = Repetitions(n);
            if (i > repetitions.Count) throw new HL7Exception($"Repetition {i} of field {n} cannot be made: only {repetitions.Count} exist");
            if (i == repetitions.Count) repetitions.Add("");
            return AbstractType.Make<T>(repetitions[i], encoding, 0);
        }

        protected T[] All<T>(int n) where T : AbstractType, new()
        {
            return Repetitions(n).Select(r => AbstractType.Make<T>(r, encoding, 0)).ToArray();
        }

        protected int Count(int n) => Repetitions(n).Count;
    }

    /// <summary>
    /// A group's named children, each a list of segments or groups.
    /// </summary>
    public abstract class AbstractGroup
    {
        private readonly Dictionary<string, Func<object>> makers = new Dictionary<string, Func<object>>();
        private readonly Dictionary<string, List<object>> children = new Dictionary<string, List<object>>();

        protected void Holds<T>(string name) where T : new()
        {
            makers[name] = () => new T();
            children[name] = new List<object>();
        }

        internal bool Knows(string name) => makers.ContainsKey(name);

        internal object AddNew(string name)
        {
            object child = makers[name]();
            children[name].Add(child);
            return child;
        }

        /// <summary>
        /// Repetition i of a child; asked for at the count, an empty one is added.
        /// </summary>
        protected T Get<T>(string name, int i = 0)
        {
            if (i > children[name].Count) throw new HL7Exception($"Repetition {i} of {name} cannot be made: only {children[name].Count} exist");
            if (i == children[name].Count) AddNew(name);
            return (T)children[name][i];
        }

        protected int Count(string name) => children[name].Count;
    }

    public abstract class AbstractMessage : AbstractGroup, IMessage
    {
        public string Version { get; internal set; }
    }
}
