/*
 * Tests of the view models: ComponentParameterViewModel reads text typed for value, unit and
 * limits, keeps the stored parameter when an entry is refused, and reports why through Error and
 * its per-field indexer. ComponentDocViewModel renames a document's file. Cases that parse or
 * print numbers run inside a CultureScope.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;
using Xunit;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.Tests
{
    public class ComponentParameterViewModelTests
    {
        /// <summary>
        /// Builds a view model over a parameter with only an SI value; NaN for min or max leaves
        /// that limit unset, as the limits test relies on.
        /// </summary>
        private static ComponentParameterViewModel Parameter(double number, string unit, double min, double max)
        {
            ComponentParameter parameter = new ComponentParameter("Width");
            parameter.LocalizableTitle.AddString("Width", new CultureInfo("en-US"));
            parameter.SiValue = new PhysicalValue(number, new PhysicalUnit(unit));
            parameter.SiValue.MinValue = min;
            parameter.SiValue.MaxValue = max;
            return new ComponentParameterViewModel(parameter);
        }

        [Fact]
        public void ValueTypedWithoutUnitTakesTheParametersUnit()
        {
            using (new CultureScope("en-US"))
            {
                ComponentParameterViewModel width = Parameter(10, "mm", double.NaN, double.NaN);

                // A padded number without unit is expected to take the parameter's mm.
                width.Value = " 12.5 ";

                Assert.Equal("12.5mm", width.ValueWithUnit);
                Assert.Equal("", width.Error);
            }
        }

        /// <summary>
        /// Each row writes one property by reflection with text that must be refused; 150 is
        /// refused because it lies above the maximum 100.
        /// </summary>
        [Theory]
        [InlineData("Value", "abc")]
        [InlineData("Value", "150")]
        [InlineData("Unit", "kg")]
        [InlineData("MinValue", "abc")]
        [InlineData("MaxValue", "1..2")]
        public void BadEntryShowsInErrorAndItsFieldWhileTheStoredValueStays(string field, string text)
        {
            using (new CultureScope("en-US"))
            {
                ComponentParameterViewModel width = Parameter(10, "mm", 1, 100);

                typeof(ComponentParameterViewModel).GetProperty(field).SetValue(width, text);

                Assert.NotEqual("", width.Error);
                // Error is expected to be a line break followed by the field's own message, one
                // line for the one refused field.
                Assert.Equal(width.Error, "\r\n" + width[field]);
                // The stored value and both limits stay as they were.
                Assert.Equal("10mm", width.ValueWithUnit);
                Assert.Equal("1", width.MinValue);
                Assert.Equal("100", width.MaxValue);
            }
        }

        [Fact]
        public void DashClearsALimitAndAPointParsesUnderACommaCulture()
        {
            using (new CultureScope("de-DE"))
            {
                ComponentParameterViewModel width = Parameter(10, "mm", 1, 100);

                // A dash, even padded, clears the minimum to NaN and shows back as "-"; 2.5 with a
                // point is still read under de-DE.
                width.MinValue = " - ";
                width.MaxValue = "2.5";

                Assert.Equal("-", width.MinValue);
                Assert.True(double.IsNaN(width.Parameter.Value.MinValue));
                Assert.Equal(2.5, width.Parameter.Value.MaxValue);
                Assert.Equal("", width.Error);
            }
        }

        [Fact]
        public void LimitsInfoNamesTheLimitsThatAreSet()
        {
            using (new CultureScope("en-US"))
            {
                // ValueLimitsInfo is expected to mention only the limits that are set, each with
                // its unit, and no unit at all when none is set.
                string both = Parameter(10, "mm", 1, 100).ValueLimitsInfo;
                string min = Parameter(10, "mm", 1, double.NaN).ValueLimitsInfo;
                string max = Parameter(10, "mm", double.NaN, 100).ValueLimitsInfo;
                string none = Parameter(10, "mm", double.NaN, double.NaN).ValueLimitsInfo;

                Assert.Contains("1mm", both);
                Assert.Contains("100mm", both);
                Assert.Contains("1mm", min);
                Assert.DoesNotContain("100", min);
                Assert.Contains("100mm", max);
                Assert.DoesNotContain("mm", none);
            }
        }

        [Fact]
        public void TitleIsReadAndWrittenInTheSelectedCulture()
        {
            ComponentParameterViewModel width = Parameter(10, "mm", double.NaN, double.NaN);
            width.Symbol = "b";

            // de-DE has no title yet, so Name shows the English title with the symbol; setting
            // DisplayName then writes the German title and leaves en-US untouched.
            width.SelectedCulture = new CultureInfo("de-DE");
            Assert.Equal("Width (b)", width.Name);
            width.DisplayName = "Breite";

            Assert.Equal("Breite (b)", width.Name);
            Assert.Equal("Width", width.LocalizedDisplayName.ToString(new CultureInfo("en-US")));
        }

        [Fact]
        public void SiModeSwitchesToTheImperialSlot()
        {
            using (new CultureScope("en-US"))
            {
                ComponentParameterViewModel width = Parameter(10, "mm", double.NaN, double.NaN);

                // With SiMode off, Value writes the imperial slot; no imperial unit was given, so
                // the text shows without one and the SI value keeps 10.
                width.SiMode = false;
                width.Value = "0.5";

                Assert.Equal("0.5", width.ValueWithUnit);
                Assert.Equal(10, width.Parameter.SiValue.Number);
            }
        }
    }

    public class ComponentDocViewModelTests
    {
        [Fact]
        public void RenamingADocumentKeepsItsFolderAndExtension()
        {
            string folder = Path.GetTempPath();
            ComponentDoc root = new ComponentDoc(new FileInfo(Path.Combine(folder, "Bracket.sldasm")), "guid-1");
            ComponentDoc plate = new ComponentDoc(new FileInfo(Path.Combine(folder, "Bracket_plate.sldprt")), "guid-2");
            ComponentDocViewModel rootView = new ComponentDocViewModel(root);
            ComponentDocViewModel plateView = new ComponentDocViewModel(plate);
            List<string> changed = new List<string>();
            // Only the plate's notifications are recorded, to check that its rename raises exactly
            // one DisplayFile change.
            plateView.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // As ComponentViewModel.Name renames them: the root takes the name, the others have the
            // old name replaced.
            string oldName = rootView.DisplayFile;
            rootView.DisplayFile = "Clamp";
            plateView.DisplayFile = plateView.DisplayFile.Replace(oldName, "Clamp");

            // Folder and extension remain; only the name part changes.
            Assert.Equal(Path.Combine(folder, "Clamp.sldasm"), root.File.FullName);
            Assert.Equal(Path.Combine(folder, "Clamp_plate.sldprt"), plate.File.FullName);
            Assert.Equal("Clamp_plate", plateView.DisplayFile);
            Assert.Equal(new[] { "DisplayFile" }, changed);
        }
    }
}
