using System.Collections.Generic;
using System.Globalization;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// One text per culture. A culture without a text of its own reads the default text.
    /// </summary>
    public class LocalizableString
    {
        private readonly Dictionary<CultureInfo, string> _strings = new Dictionary<CultureInfo, string>();

        /// <summary>
        /// The culture the user interface runs in.
        /// </summary>
        public static CultureInfo ActiveCulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        public Dictionary<CultureInfo, string>.KeyCollection AllowedCultures
        {
            get { return _strings.Keys; }
        }

        /// <summary>
        /// The text of the first culture held, "" when there is none.
        /// </summary>
        public string Default
        {
            get
            {
                foreach (string text in _strings.Values)
                {
                    return text;
                }
                return "";
            }
        }

        public void AddString(string text, CultureInfo culture)
        {
            _strings[culture] = text;
        }

        public void RemoveString(CultureInfo culture)
        {
            _strings.Remove(culture);
        }

        public string ToString(CultureInfo culture)
        {
            string text;
            if (culture != null && _strings.TryGetValue(culture, out text))
            {
                return text;
            }
            return Default;
        }
    }
}
