using System;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A unit of a value: "" (none), a length unit (mm, cm, m, in, ft) or an angle unit (°, rad).
    /// </summary>
    public class PhysicalUnit
    {
        private static readonly string[] KnownUnits = { "", "mm", "cm", "m", "in", "ft", "°", "rad" };

        private readonly string _unit;

        /// <summary>
        /// Throws ApplicationException for a unit it does not know.
        /// </summary>
        public PhysicalUnit(string unit)
        {
            _unit = (unit ?? "").Trim();
            if (Array.IndexOf(KnownUnits, _unit) < 0)
            {
                throw new ApplicationException(String.Format("Unknown unit \"{0}\".", _unit));
            }
        }

        public bool ImperialUnit
        {
            get { return _unit == "in" || _unit == "ft"; }
        }

        public override string ToString()
        {
            return _unit;
        }
    }
}
