/*
 * Builds CSV text one value at a time, formatting numbers and dates in the given culture. A value
 * is quoted only when it contains the separator, a quote or a line feed. AddLine ends the row with
 * CRLF.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Veltatec.WebConsole.Global.Helpers
{
    /// <summary>
    /// Builds a CSV text line by line; values are formatted in the given culture.
    /// </summary>
    public class Csv
    {
        private readonly CultureInfo _culture;
        private readonly string _separator;
        private readonly StringBuilder _text = new StringBuilder();
        /// <summary>
        /// True after the first value of a row, so a separator goes before every later value.
        /// </summary>
        private bool _lineStarted;

        public Csv(CultureInfo culture, string separator)
        {
            _culture = culture;
            _separator = separator;
        }

        public void Add(string value)
        {
            if (_lineStarted)
                _text.Append(_separator);
            value = value ?? "";
            // Example: a"b becomes "a""b" (quoted, with the inner quote doubled).
            if (value.IndexOf(_separator, StringComparison.Ordinal) >= 0 || value.IndexOf('"') >= 0 || value.IndexOf('\n') >= 0)
                value = "\"" + value.Replace("\"", "\"\"") + "\"";
            _text.Append(value);
            _lineStarted = true;
        }

        public void Add(int value) => Add(value.ToString(_culture));

        /// <summary>
        /// A negative digit count is clamped to 0, giving format F0.
        /// </summary>
        public void Add(double value, int numberOfDigits) => Add(value.ToString("F" + Math.Max(0, numberOfDigits), _culture));

        public void Add(DateTime value, string format) => Add(value.ToString(format, _culture));

        /// <summary>
        /// A text whose {Name} placeholders are replaced by the model's properties of that name.
        /// </summary>
        public void Add(string template, object model)
        {
            // An unknown or null property leaves its placeholder unchanged; "{Flow}-{X}" with Flow
            // = 2 and no X gives "2-{X}".
            Add(Regex.Replace(template ?? "", @"\{(\w+)\}", m =>
                model.GetType().GetProperty(m.Groups[1].Value)?.GetValue(model)?.ToString() ?? m.Value));
        }

        public void AddLine()
        {
            _text.Append("\r\n");
            _lineStarted = false;
        }

        public override string ToString() => _text.ToString();
    }
}
