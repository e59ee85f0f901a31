using System;
using System.ComponentModel;
using System.Globalization;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A number with its unit and optional limits (NaN: no limit). Text is read as a number
    /// followed by an optional unit, "12.5mm", "12.5 mm" or "30°".
    /// </summary>
    public class PhysicalValue : IDataErrorInfo
    {
        // why the last text given to Value was refused, "" after an accepted one
        private string _valueError = "";

        public PhysicalValue(double number, PhysicalUnit unit)
        {
            Number = number;
            Unit = unit;
            MinValue = double.NaN;
            MaxValue = double.NaN;
        }

        /// <summary>
        /// Throws ApplicationException on a bad number or unit.
        /// </summary>
        public PhysicalValue(string text)
            : this(double.NaN, null)
        {
            double number;
            PhysicalUnit unit;
            string error = Parse(text, out number, out unit);
            if (error != "")
            {
                throw new ApplicationException(error);
            }
            Number = number;
            Unit = unit;
        }

        public double Number { get; private set; }

        /// <summary>
        /// Setting another unit keeps the number.
        /// </summary>
        public PhysicalUnit Unit { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        /// <summary>
        /// Number and unit as one text. A text with a bad number or unit, or with a number outside
        /// the limits, is refused: Number and Unit stay and this["Value"] tells why.
        /// </summary>
        public string Value
        {
            get { return Number.ToString(CultureInfo.CurrentUICulture) + Unit; }
            set
            {
                double number;
                PhysicalUnit unit;
                _valueError = Parse(value, out number, out unit);
                if (_valueError == "" && number < MinValue)
                {
                    _valueError = String.Format("The value {0} is below the minimum {1}.", number, MinValue);
                }
                if (_valueError == "" && number > MaxValue)
                {
                    _valueError = String.Format("The value {0} is above the maximum {1}.", number, MaxValue);
                }
                if (_valueError == "")
                {
                    Number = number;
                    Unit = unit;
                }
            }
        }

        public string Error
        {
            get { return _valueError; }
        }

        public string this[string columnName]
        {
            get { return columnName == "Value" ? _valueError : ""; }
        }

        public override string ToString()
        {
            return Value;
        }

        public static int ComparePhysicalValue(PhysicalValue a, PhysicalValue b)
        {
            return a.Number.CompareTo(b.Number);
        }

        /// <summary>
        /// Splits the text into number and unit, the number read with the current UI culture
        /// first, then with en-US. Returns the reason of a refusal, "" on success.
        /// </summary>
        private static string Parse(string text, out double number, out PhysicalUnit unit)
        {
            number = double.NaN;
            unit = null;
            text = (text ?? "").Trim();
            int unitStart = text.Length;
            while (unitStart > 0 && (Char.IsLetter(text[unitStart - 1]) || text[unitStart - 1] == '°'))
            {
                unitStart--;
            }
            string numberText = text.Substring(0, unitStart).Trim();
            if (!double.TryParse(numberText, NumberStyles.Float, CultureInfo.CurrentUICulture, out number) &&
                !double.TryParse(numberText, NumberStyles.Float, new CultureInfo("en-US"), out number))
            {
                return String.Format("\"{0}\" is not a number.", numberText);
            }
            try
            {
                unit = new PhysicalUnit(text.Substring(unitStart));
            }
            catch (ApplicationException error)
            {
                return error.Message;
            }
            return "";
        }
    }
}
