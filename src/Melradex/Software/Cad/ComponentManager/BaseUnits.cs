namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// The length and angle units a definition or component is entered in.
    /// </summary>
    public class BaseUnits
    {
        /// <summary>
        /// A null length leaves Length null: a new definition has no units yet.
        /// </summary>
        public BaseUnits(string length, string angle)
        {
            Length = length == null ? null : new PhysicalUnit(length);
            Angle = new PhysicalUnit(angle);
        }

        public PhysicalUnit Length { get; private set; }

        public PhysicalUnit Angle { get; private set; }
    }
}
