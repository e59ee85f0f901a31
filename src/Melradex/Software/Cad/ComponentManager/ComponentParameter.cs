/*
 * Holds one parameter with two values, one for SI and one for imperial entry, and a SiMode flag
 * that sends Value reads and writes to one of them. ToXml and FromXml share one element layout and
 * write numbers in the invariant culture with the round-trip format. A parameter read back from
 * its own XML therefore gets equal numbers, and Component relies on that to copy definition
 * parameters. SiMode is not written, so a parameter read from XML starts in SI mode.
 */
using System.Globalization;
using System.Xml.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A parameter of a definition or component. It holds a value for metric (SI) and one for
    /// imperial entry; Value is the one of the current mode.
    /// </summary>
    public class ComponentParameter
    {
        public ComponentParameter(string id)
        {
            Id = id;
            Symbol = "";
            LocalizableTitle = new LocalizableString();
            SiMode = true;
            // Both slots hold a value, so a parameter added in one mode can be entered in the other.
            SiValue = new PhysicalValue(double.NaN, new PhysicalUnit(""));
            ImperialValue = new PhysicalValue(double.NaN, new PhysicalUnit(""));
        }

        public string Id { get; set; }

        public string Symbol { get; set; }

        public LocalizableString LocalizableTitle { get; private set; }

        public bool SiMode { get; set; }

        public PhysicalValue SiValue { get; set; }

        public PhysicalValue ImperialValue { get; set; }

        public PhysicalValue Value
        {
            // Only the slot of the current mode is read or replaced; the other slot keeps its
            // value when the mode flips.
            get { return SiMode ? SiValue : ImperialValue; }
            set
            {
                if (SiMode)
                {
                    SiValue = value;
                }
                else
                {
                    ImperialValue = value;
                }
            }
        }

        internal XElement ToXml()
        {
            return new XElement("Parameter",
                new XAttribute("id", Id),
                new XAttribute("symbol", Symbol ?? ""),
                ComponentDefinition.TextsToXml("Title", LocalizableTitle),
                ValueToXml("SiValue", SiValue),
                ValueToXml("ImperialValue", ImperialValue));
        }

        internal static ComponentParameter FromXml(XElement element)
        {
            ComponentParameter parameter = new ComponentParameter((string)element.Attribute("id"));
            // A missing symbol reads as null; ToXml writes it back as "".
            parameter.Symbol = (string)element.Attribute("symbol");
            ComponentDefinition.TextsFromXml(element.Element("Title"), parameter.LocalizableTitle);
            // Both value elements must be present, since ValueFromXml reads attributes from the
            // element it is given.
            parameter.SiValue = ValueFromXml(element.Element("SiValue"));
            parameter.ImperialValue = ValueFromXml(element.Element("ImperialValue"));
            return parameter;
        }

        private static XElement ValueToXml(string name, PhysicalValue value)
        {
            return new XElement(name,
                new XAttribute("number", value.Number.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("unit", value.Unit.ToString()),
                new XAttribute("min", value.MinValue.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("max", value.MaxValue.ToString("R", CultureInfo.InvariantCulture)));
        }

        private static PhysicalValue ValueFromXml(XElement element)
        {
            // A missing unit attribute gives null, which PhysicalUnit treats as the empty unit.
            PhysicalValue value = new PhysicalValue(ReadNumber(element, "number"), new PhysicalUnit((string)element.Attribute("unit")));
            value.MinValue = ReadNumber(element, "min");
            value.MaxValue = ReadNumber(element, "max");
            return value;
        }

        private static double ReadNumber(XElement element, string name)
        {
            return double.Parse((string)element.Attribute(name), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
