// Stands in for NHapi, which no registry here serves: only what the parsers call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NHapi.Base.Model
{
    /// <summary>
    /// The separators a message declares in MSH-1 and MSH-2.
    /// </summary>
    internal sealed class Encoding
    {
        internal static readonly Encoding Default = new Encoding('|', "^~\\&");

        internal Encoding(char field, string characters)
        {
            Field = field;
            Component = characters[0];
            Repetition = characters[1];
            Escape = characters[2];
            Subcomponent = characters[3];
        }

        internal char Field { get; }
        internal char Component { get; }
        internal char Repetition { get; }
        internal char Escape { get; }
        internal char Subcomponent { get; }
    }

    /// <summary>
    /// A value read from its raw text: a field repetition (level 0), a component (level 1) or a
    /// subcomponent (level 2).
    /// </summary>
    public abstract class AbstractType
    {
        private string raw = "";
        private protected Encoding encoding = Encoding.Default;
        private protected int level;

        internal static T Make<T>(string raw, Encoding encoding, int level) where T : AbstractType, new()
        {
            return new T { raw = raw ?? "", encoding = encoding, level = level };
        }

        /// <summary>
        /// The parts one level down: a field's components, a component's subcomponents.
        /// </summary>
        private protected string[] Parts => level == 0 ? raw.Split(encoding.Component)
            : level == 1 ? raw.Split(encoding.Subcomponent) : new[] { raw };
    }

    /// <summary>
    /// A composite whose parts are typed by the class that derives from it.
    /// </summary>
    public abstract class AbstractComposite : AbstractType
    {
        /// <summary>
        /// Part n, counted from 1; an absent part reads as empty.
        /// </summary>
        protected T Part<T>(int n) where T : AbstractType, new()
        {
            string[] parts = Parts;
            return Make<T>(n <= parts.Length ? parts[n - 1] : "", encoding, level + 1);
        }
    }

    /// <summary>
    /// A single value: its first part, with HL7 escapes decoded; null when empty.
    /// </summary>
    public class GenericPrimitive : AbstractType
    {
        public string Value
        {
            get
            {
                string text = Parts[0];
                var value = new StringBuilder();
                for (int i = 0; i < text.Length; i++)
                {
                    int end = text[i] == encoding.Escape ? text.IndexOf(encoding.Escape, i + 1) : -1;
                    char? decoded = end != i + 2 ? null : text[i + 1] switch
                    {
                        'F' => encoding.Field,
                        'S' => encoding.Component,
                        'T' => encoding.Subcomponent,
                        'R' => encoding.Repetition,
                        'E' => encoding.Escape,
                        _ => null
                    };
                    value.Append(decoded ?? text[i]);
                    if (decoded != null) i = end;
                }
                return value.Length == 0 ? null : value.ToString();
            }
        }

        /// <summary>
        /// The parts the message gives past the value itself.
        /// </summary>
        public ExtraComponents ExtraComponents => new ExtraComponents(Parts.Skip(1)
            .Select(p => new Varies(Make<GenericPrimitive>(p, encoding, level + 1))).ToList());

        public override string ToString() => Value;
    }

    /// <summary>
    /// A date and time, YYYY[MM[DD[HH[MM[SS[.S+]]]]]][+/-ZZZZ].
    /// </summary>
    public class TSComponent : GenericPrimitive
    {
        /// <summary>
        /// DateTime.MinValue when empty; the offset is read but not applied.
        /// </summary>
        public DateTime GetAsDate()
        {
            string value = Value;
            if (value == null) return DateTime.MinValue;
            Match m = Regex.Match(value, @"^(\d{4}(?:\d\d){0,5})(\.\d+)?([+-]\d{4})?$");
            if (!m.Success || !DateTime.TryParseExact(m.Groups[1].Value, "yyyyMMddHHmmss".Substring(0, m.Groups[1].Length),
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                throw new HL7Exception("Not a valid HL7 date and time: " + value);
            }
            return m.Groups[2].Success ? date.AddSeconds(double.Parse("0" + m.Groups[2].Value, CultureInfo.InvariantCulture)) : date;
        }
    }

    /// <summary>
    /// A value whose type the message decides, as OBX-5 by OBX-2.
    /// </summary>
    public class Varies
    {
        internal Varies(AbstractType data)
        {
            Data = data;
        }

        public AbstractType Data { get; }
    }

    public class ExtraComponents
    {
        private readonly IList<Varies> components;

        internal ExtraComponents(IList<Varies> components)
        {
            this.components = components;
        }

        public int NumComponents() => components.Count;

        public Varies GetComponent(int n) => components[n];
    }

    /// <summary>
    /// The six parts shared by CE and CWE.
    /// </summary>
    public abstract class CodedElement : AbstractComposite
    {
        public GenericPrimitive Identifier => Part<GenericPrimitive>(1);
        public GenericPrimitive Text => Part<GenericPrimitive>(2);
        public GenericPrimitive NameOfCodingSystem => Part<GenericPrimitive>(3);
        public GenericPrimitive AlternateIdentifier => Part<GenericPrimitive>(4);
        public GenericPrimitive AlternateText => Part<GenericPrimitive>(5);
        public GenericPrimitive NameOfAlternateCodingSystem => Part<GenericPrimitive>(6);
    }
}
