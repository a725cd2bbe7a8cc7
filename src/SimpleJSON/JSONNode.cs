/*
 * Builds and reads an in-memory JSON tree. JSONClass holds keyed children, JSONArray holds ordered
 * ones and JSONData holds a scalar kept as text, and all derive from JSONNode, whose defaults
 * behave as an empty node. JSONNode.Parse turns text into such a tree by recursive descent. Each
 * node writes itself back as JSON text through ToString, or in a tagged binary form through
 * Serialize. Reading a missing entry yields a JSONLazyCreator that equals null and, when written
 * to, adds the entry to its parent, so writes like node["a"]["b"] = x build nested objects on
 * demand.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Collections;

namespace SimpleJSON
{
    /// <summary>
    /// An ordered list of child nodes. Keys passed to its members are ignored, and every keyed
    /// write appends.
    /// </summary>
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();
        public JSONArray()
        {
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // A read past either end returns a lazy creator with no key. Writing through it
                // appends to this list, not at the requested position.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // An out-of-range write appends instead, so setting index 10 on a two-element
                // array puts the value at index 2.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        /// <summary>
        /// Arrays have no keys: any key reads as a missing entry, and any write appends the value.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        /// <summary>
        /// The key is dropped. The parser relies on this when it adds each element with an empty
        /// key.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        /// <summary>
        /// Removes the first element equal to aNode under JSONNode.Equals and returns aNode in
        /// either case.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                {
                    yield return N;
                }
            }
        }

        /// <summary>
        /// Enumerating an array yields its child nodes in list order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
            {
                yield return N;
            }
        }

        public override string ToString()
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The prefix "[ " is two characters long, so this check adds a separator before
                // every element except the first.
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += N.ToString();
            }
            tmp += " ]";
            return tmp;
        }

        public override string ToString(string aPrefix)
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The check is against 3 while tmp starts at two characters, so again only the
                // first element has no comma before it. Each element then starts on a new line,
                // indented three spaces past aPrefix.
                if (tmp.Length > 3)
                    tmp += ", ";
                tmp += "\n" + aPrefix + "   ";
                tmp += N.ToString(aPrefix + "   ");
            }
            tmp += "\n" + aPrefix + "]";
            return tmp;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Layout: a tag byte, the element count as a 32-bit int, then each element serialized
            // in order.
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
    /// <summary>
    /// Keyed children held in a dictionary. Access by position walks the dictionary in its
    /// enumeration order.
    /// </summary>
    public class JSONClass : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        public JSONClass()
        {
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                // A missing key reads as a lazy creator bound to this object and key, so writing
                // through it adds the key here.
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Unlike lookup by key, an out-of-range position reads as null, not as a lazy
                // creator, and an out-of-range write is dropped. ElementAt walks the entries, so
                // each call costs time in proportion to the position.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            // An existing key is overwritten. A null or empty key is replaced by a fresh GUID
            // string, so such items never clash but can't be found again by the key that was
            // given.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // Values are matched with the JSONNode == operator: reference equality, except
                // that a null value also matches a null or lazy-creator argument. First throws
                // when nothing matches, and the catch turns that into a null result.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                {
                    yield return N.Value;
                }
            }
        }
        /// <summary>
        /// Unlike Childs, enumerating the object itself yields KeyValuePair&lt;string, JSONNode&gt;
        /// entries, not nodes.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                yield return N;
            }
        }

        public override string ToString()
        {
            // tmp starts as the single character "{" and is longer than two after the first entry,
            // so commas go only between entries.
            string tmp = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
            }
            tmp += "}";
            return tmp;
        }

        public override string ToString(string aPrefix)
        {
            string tmp = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (tmp.Length > 3)
                    tmp += ", ";
                tmp += "\n" + aPrefix + "   ";
                tmp += "\"" + Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }
            tmp += "\n" + aPrefix + "}";
            return tmp;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Layout: a tag byte, the entry count, then for each entry the key as a BinaryWriter
            // length-prefixed string followed by the value's own serialization.
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
    // End of JSONClass

    public class JSONData : JSONNode
    {
        /// <summary>
        /// The scalar's text exactly as parsed or set. Numbers and booleans from the typed
        /// constructors are stored in invariant-culture form.
        /// </summary>
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        /// <summary>
        /// The typed constructors store through the As* setters, so new JSONData(1.5f) holds "1.5"
        /// and new JSONData(true) holds "true".
        /// </summary>
        public JSONData(float aData)
        {
            AsFloat = aData;
        }

        public JSONData(double aData)
        {
            AsDouble = aData;
        }

        public JSONData(bool aData)
        {
            AsBool = aData;
        }

        public JSONData(int aData)
        {
            AsInt = aData;
        }

        public override string Value
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
            }
        }

        public override string ToString()
        {
            // Every scalar, including numbers and true, false and null, is written as a quoted,
            // escaped string.
            return "\"" + Escape(m_Data) + "\"";
        }

        public override string ToString(string aPrefix)
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Picks the first binary tag, trying int, float, double and then bool, whose round
            // trip reproduces the text exactly. The text is parsed, written back through a scratch
            // node and compared. "42" matches as an int. "1.5" fails the int test, which gives
            // "0", and matches as a float. "true" fails the three number tests and matches as a
            // bool. "007" becomes "7" or "false" under every test and so falls through to a plain
            // string.
            var tmp = new JSONData("");

            tmp.AsInt = AsInt;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.IntValue);
                aWriter.Write(AsInt);
                return;
            }
            tmp.AsFloat = AsFloat;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.FloatValue);
                aWriter.Write(AsFloat);
                return;
            }
            tmp.AsDouble = AsDouble;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.DoubleValue);
                aWriter.Write(AsDouble);
                return;
            }

            tmp.AsBool = AsBool;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.BoolValue);
                aWriter.Write(AsBool);
                return;
            }
            // Anything else, including the text "null", is written as a string.
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }
    /// <summary>
    /// A short entry point that forwards to JSONNode.Parse.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }

    }

    /// <summary>
    /// Base of every node. The defaults describe an empty node: reads give null, "", 0 or no
    /// children and writes are ignored. Scalars are held as text, so the As* accessors go through
    /// Value.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return null;
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            // yield break makes this an empty sequence rather than null, so a foreach over Childs
            // works on any node.
            get { yield break; }
        }

        public virtual string ToString(string aPrefix)
        {
            return "JSONNode";
        }

        public virtual void Serialize(System.IO.BinaryWriter aWriter)
        {
        }

        /// <summary>
        /// Value parsed as an int (invariant culture), or 0 when it is not one. Setting stores the
        /// number as text through Value; the same holds for AsFloat, AsDouble and AsBool.
        /// </summary>
        public int AsInt
        {
            get
            {
                int v;
                // A failed parse leaves v at 0, which is the fallback, so "12.5" and "abc" both
                // read as 0.
                int.TryParse(Value, System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture, out v);
                return v;
            }
            set { Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get
            {
                float v;
                float.TryParse(Value, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out v);
                return v;
            }
            set { Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public double AsDouble
        {
            get
            {
                double v;
                double.TryParse(Value, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out v);
                return v;
            }
            set { Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Stored as "true" or "false", the JSON literals, so parsed booleans serialize as BoolValue.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool v;
                // bool.TryParse accepts "true" and "false" in any letter case. Anything else reads
                // as false.
                bool.TryParse(Value, out v);
                return v;
            }
            set { Value = value ? "true" : "false"; }
        }

        /// <summary>
        /// This node as a JSONArray, or null when it is anything else.
        /// </summary>
        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        /// <summary>
        /// The node's Value, or null for null and for a missing entry (a JSONLazyCreator).
        /// </summary>
        public static implicit operator string(JSONNode aNode)
        {
            return aNode == null ? null : aNode.Value;
        }

        /// <summary>
        /// Reference equality, except that a JSONLazyCreator (a missing entry) equals null.
        /// </summary>
        public static bool operator ==(JSONNode aLeft, object aRight)
        {
            // With aLeft null the check can't go through Equals, so null and lazy creators are
            // handled here. Otherwise the left node's own Equals decides, and for a lazy creator
            // that also accepts null.
            if (aLeft is null)
                return aRight is null || aRight is JSONLazyCreator;
            return aLeft.Equals(aRight);
        }

        public static bool operator !=(JSONNode aLeft, object aRight)
        {
            return !(aLeft == aRight);
        }

        public override bool Equals(object aObj)
        {
            // Plain reference identity, so two nodes with the same content are not equal.
            // GetHashCode keeps the default hash to match.
            return ReferenceEquals(this, aObj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Escapes text for use inside a JSON string literal (without the surrounding quotes).
        /// </summary>
        public static string Escape(string aText)
        {
            // A null text escapes to the empty string, so a null scalar is written as "".
            if (aText is null)
                return "";
            var sb = new System.Text.StringBuilder(aText.Length);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        // Other control characters are not allowed raw in JSON strings.
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses JSON text. Objects become JSONClass, arrays JSONArray, and strings, numbers, true,
        /// false and null become JSONData holding their text. Malformed input throws
        /// FormatException. Nesting is parsed recursively, so depth is bounded by the stack.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON is null)
                throw new ArgumentNullException("aJSON");
            // pos is the single cursor shared by every helper below, and each helper advances it
            // past what it consumes.
            int pos = 0;
            JSONNode result = ParseValue(aJSON, ref pos);
            SkipWhitespace(aJSON, ref pos);
            // The whole input must be one value plus whitespace: for "1 2", parsing reads 1 and
            // then fails at position 2.
            if (pos < aJSON.Length)
                throw ParseError(pos, "unexpected text after the value");
            return result;
        }

        private static JSONNode ParseValue(string aJSON, ref int aPos)
        {
            SkipWhitespace(aJSON, ref aPos);
            if (aPos >= aJSON.Length)
                throw ParseError(aPos, "unexpected end of input");
            char c = aJSON[aPos];
            if (c == '{')
            {
                var obj = new JSONClass();
                aPos++;
                // TrySkip skips whitespace first, so an empty object with spaces inside, such as
                // "{ }", is accepted.
                if (TrySkip(aJSON, ref aPos, '}'))
                    return obj;
                do
                {
                    SkipWhitespace(aJSON, ref aPos);
                    // A trailing comma, as in {"a":1,}, fails here because the next character is
                    // '}' and not a quote.
                    if (!At(aJSON, aPos, '"'))
                        throw ParseError(aPos, "expected a string key");
                    string key = ParseString(aJSON, ref aPos);
                    Expect(aJSON, ref aPos, ':');
                    // The indexer, unlike Add, keeps an empty key as is; a repeated key keeps the
                    // last value.
                    obj[key] = ParseValue(aJSON, ref aPos);
                } while (TrySkip(aJSON, ref aPos, ','));
                Expect(aJSON, ref aPos, '}');
                return obj;
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                aPos++;
                if (TrySkip(aJSON, ref aPos, ']'))
                    return arr;
                do
                {
                    // The empty key makes JSONArray.Add append. A trailing comma, as in [1,],
                    // sends ']' to ParseNumber, which reports an unexpected character.
                    arr.Add("", ParseValue(aJSON, ref aPos));
                } while (TrySkip(aJSON, ref aPos, ','));
                Expect(aJSON, ref aPos, ']');
                return arr;
            }
            if (c == '"')
                return new JSONData(ParseString(aJSON, ref aPos));
            if (c == 't' || c == 'f' || c == 'n')
            {
                string word = c == 't' ? "true" : c == 'f' ? "false" : "null";
                // CompareOrdinal checks the whole word, so a cut-off word such as "tru" fails.
                // Text after a full word, as in "truex", is left for the caller to reject.
                if (string.CompareOrdinal(aJSON, aPos, word, 0, word.Length) != 0)
                    throw ParseError(aPos, "unknown literal");
                aPos += word.Length;
                // null becomes a JSONData holding the text "null", not a null reference, so its
                // Value is that four-letter string.
                return new JSONData(word);
            }
            // Any other character is tried as the start of a number. ParseNumber throws when it
            // can't start one.
            return new JSONData(ParseNumber(aJSON, ref aPos));
        }

        /// <summary>
        /// Reads a string literal starting at its opening quote and returns the unescaped text.
        /// </summary>
        private static string ParseString(string aJSON, ref int aPos)
        {
            var sb = new System.Text.StringBuilder();
            // Skips the opening quote, which the caller has already checked. The cursor ends just
            // past the closing quote.
            aPos++;
            while (true)
            {
                if (aPos >= aJSON.Length)
                    throw ParseError(aPos, "unterminated string");
                char c = aJSON[aPos++];
                if (c == '"')
                    return sb.ToString();
                // Raw characters below space must be escaped in JSON text, so a literal newline
                // inside quotes is rejected.
                if (c < ' ')
                    throw ParseError(aPos - 1, "control character in string");
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (aPos >= aJSON.Length)
                    throw ParseError(aPos, "unterminated string");
                char e = aJSON[aPos++];
                switch (e)
                {
                    case '"': case '\\': case '/': sb.Append(e); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        // Exactly four hex digits. A surrogate pair arrives as two escapes, and
                        // appending both halves rebuilds the character.
                        int code;
                        if (aPos + 4 > aJSON.Length || !int.TryParse(aJSON.Substring(aPos, 4),
                            System.Globalization.NumberStyles.AllowHexSpecifier,
                            System.Globalization.CultureInfo.InvariantCulture, out code))
                            throw ParseError(aPos, "bad \\u escape");
                        sb.Append((char)code);
                        aPos += 4;
                        break;
                    default:
                        // Any other escaped character, such as \x, is rejected at the position of
                        // that character.
                        throw ParseError(aPos - 1, "unknown escape");
                }
            }
        }

        /// <summary>
        /// Reads -?(0|[1-9][0-9]*)(.[0-9]+)?([eE][+-]?[0-9]+)? and returns it as written.
        /// </summary>
        private static string ParseNumber(string aJSON, ref int aPos)
        {
            int start = aPos;
            if (At(aJSON, aPos, '-'))
                aPos++;
            // A leading zero ends the integer part, so "012" reads as "0" and leaves "12" as
            // unexpected text for the caller. A lone "-" has no digits and fails at its start.
            if (At(aJSON, aPos, '0'))
                aPos++;
            else if (SkipDigits(aJSON, ref aPos) == 0)
                throw ParseError(start, "unexpected character");
            // A fraction and an exponent each need at least one digit, so "1." and "1e+" both
            // fail.
            if (At(aJSON, aPos, '.'))
            {
                aPos++;
                if (SkipDigits(aJSON, ref aPos) == 0)
                    throw ParseError(aPos, "expected a digit");
            }
            if (At(aJSON, aPos, 'e') || At(aJSON, aPos, 'E'))
            {
                aPos++;
                if (At(aJSON, aPos, '+') || At(aJSON, aPos, '-'))
                    aPos++;
                if (SkipDigits(aJSON, ref aPos) == 0)
                    throw ParseError(aPos, "expected a digit");
            }
            // The number is kept as written, for example "-1.5e3", and only the As* getters
            // interpret it.
            return aJSON.Substring(start, aPos - start);
        }

        private static int SkipDigits(string aJSON, ref int aPos)
        {
            int start = aPos;
            while (aPos < aJSON.Length && aJSON[aPos] >= '0' && aJSON[aPos] <= '9')
                aPos++;
            return aPos - start;
        }

        private static void SkipWhitespace(string aJSON, ref int aPos)
        {
            // Only the four JSON whitespace characters are skipped. Other space characters, such
            // as a non-breaking space, stay in place and end up reported as errors.
            while (aPos < aJSON.Length && (aJSON[aPos] == ' ' || aJSON[aPos] == '\t'
                || aJSON[aPos] == '\n' || aJSON[aPos] == '\r'))
                aPos++;
        }

        private static bool At(string aJSON, int aPos, char aChar)
        {
            // The bounds are checked first, so looking past the end gives false instead of
            // throwing.
            return aPos < aJSON.Length && aJSON[aPos] == aChar;
        }

        /// <summary>
        /// Skips whitespace, then consumes aChar if it comes next.
        /// </summary>
        private static bool TrySkip(string aJSON, ref int aPos, char aChar)
        {
            SkipWhitespace(aJSON, ref aPos);
            if (!At(aJSON, aPos, aChar))
                return false;
            aPos++;
            return true;
        }

        private static void Expect(string aJSON, ref int aPos, char aChar)
        {
            // The reported position is after any skipped whitespace, at the character that did not
            // match.
            if (!TrySkip(aJSON, ref aPos, aChar))
                throw ParseError(aPos, "expected '" + aChar + "'");
        }

        private static FormatException ParseError(int aPos, string aMessage)
        {
            return new FormatException("JSON parse error at position " + aPos + ": " + aMessage);
        }
    }

    /// <summary>
    /// Stands for a missing entry of a node (by key, or by position when there is no key). It reads
    /// as empty and equals null. A write through it creates the entry in the parent, as
    /// aNode.Add(aKey, ...) or, without a key, aNode.Add("", ...), which appends to an array. Each
    /// write creates a new entry, so write through a given lazy creator only once.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// The parent that the missing entry belongs to. It may itself be a lazy creator, forming a
        /// chain back to a real node.
        /// </summary>
        private JSONNode m_Node;
        /// <summary>
        /// Null when this creator stands for a position rather than a key.
        /// </summary>
        private string m_Key;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private void Set(JSONNode aValue)
        {
            // Worked chain: for an object c without "a", the write c["a"]["b"]["c"] = x reads
            // creator L1 (c, "a") and then L2 (L1, "b"). The write builds {c:x} and calls
            // L1.Add("b", ...), which wraps it as {b:{c:x}} and calls c.Add("a", ...).
            m_Node.Add(m_Key ?? "", aValue);
        }

        /// <summary>
        /// Reading gives another lazy creator, so a chain of missing entries reads as empty. Writing
        /// creates this entry as an array holding the value.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            // A creator read by position has no key, so writing through it reaches this node's Add
            // with an empty key.
            get { return new JSONLazyCreator(this); }
            set
            {
                var arr = new JSONArray();
                arr.Add("", value);
                Set(arr);
            }
        }

        /// <summary>
        /// Writing creates this entry as an object holding the value under aKey.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                var obj = new JSONClass();
                obj[aKey] = value;
                Set(obj);
            }
        }

        public override string Value
        {
            get { return ""; }
            // For example, c["name"].Value = "x" adds a JSONData holding "x" to the parent under
            // "name".
            set { Set(new JSONData(value)); }
        }

        /// <summary>
        /// Called when a lazy creator read from this one is written: an empty key makes this entry
        /// an array, any other key an object.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey))
                this[0] = aItem;
            else
                this[aKey] = aItem;
        }

        public override bool Equals(object aObj)
        {
            // Any two lazy creators are equal to each other and to null. GetHashCode returns a
            // constant so that hashing agrees with this.
            return aObj is null || aObj is JSONLazyCreator;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }

}
