/*
 * Tests of the component library model against real files and of the value and text types beneath
 * it. ComponentLibraryTests saves a ComponentDefinition built from small source files into a
 * library folder, reads it back through ComponentFolder, and checks localized texts, file
 * locations, units and parameter values. PhysicalValueTests and LocalizableStringTests check
 * number-with-unit parsing, refusal with a message, sorting, and culture fallback of texts.
 * ConfigTests checks the library path the configuration names. Tests that parse or print numbers
 * run inside a CultureScope so the result does not hang on the machine's culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.Tests
{
    /// <summary>
    /// xUnit makes one instance per test, so every test gets its own _root folder and the
    /// instance's Dispose removes it afterwards.
    /// </summary>
    public class ComponentLibraryTests : IDisposable
    {
        private static readonly CultureInfo English = new CultureInfo("en-US");
        private static readonly CultureInfo German = new CultureInfo("de-DE");

        /// <summary>
        /// A GUID-named folder under the system temp path keeps repeated or concurrent runs from
        /// sharing files.
        /// </summary>
        private readonly DirectoryInfo _root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        public void Dispose()
        {
            // Recursive delete, so everything a test saved under _root goes with it.
            _root.Delete(true);
        }

        /// <summary>
        /// Writes a file whose text names it, so a later assert can tell by content which source a
        /// copy came from. Calling CreateSubdirectory again on an existing folder returns it, so
        /// every call shares one source folder.
        /// </summary>
        private FileInfo SourceFile(string name)
        {
            string path = Path.Combine(_root.CreateSubdirectory("source").FullName, name);
            File.WriteAllText(path, "content of " + name);
            return new FileInfo(path);
        }

        /// <summary>
        /// A definition as the define dialog fills it: its files lie outside the template directory.
        /// </summary>
        private ComponentDefinition NewDefinition(DirectoryInfo templateDirectory)
        {
            ComponentDefinition definition = new ComponentDefinition();
            definition.TemplateDirectory = templateDirectory;
            // The XML file lies inside the template directory, while icon, picture and documents
            // come from the source folder; the save test expects them to turn up in the template
            // directory.
            definition.XmlFile = new FileInfo(Path.Combine(templateDirectory.FullName, "Bracket.xml"));
            definition.LocalizableDisplayName.AddString("Bracket", English);
            definition.LocalizableDisplayName.AddString("Winkel", German);
            definition.LocalizableDescription.AddString("An angle bracket", English);
            definition.LocalizableDescription.AddString("Ein Winkel", German);
            // A Uri built from an absolute path is a file URI; the tests read it back through
            // LocalPath.
            definition.IconUri = new Uri(SourceFile("bracket.png").FullName);
            definition.DetailPictureUri = new Uri(SourceFile("bracket_detail.jpg").FullName);
            definition.Components.Add(new ComponentDoc(SourceFile("Bracket.sldasm"), "guid-1"));
            definition.Components.Add(new ComponentDoc(SourceFile("Bracket_plate.sldprt"), "guid-2"));
            // The definition's length unit is mm; the tree test passes inch host units to see a
            // component switch away from it.
            definition.Units = new BaseUnits("mm", "°");

            ComponentParameter width = new ComponentParameter("Width");
            width.Symbol = "b";
            width.LocalizableTitle.AddString("Width", English);
            width.LocalizableTitle.AddString("Breite", German);
            // The SI slot gets both limits and the imperial slot only a maximum, so the round trip
            // can check that an unset minimum loads back as NaN.
            width.SiValue = new PhysicalValue(12.5, new PhysicalUnit("mm"));
            width.SiValue.MinValue = 1;
            width.SiValue.MaxValue = 100;
            width.ImperialValue = new PhysicalValue(0.5, new PhysicalUnit("in"));
            width.ImperialValue.MaxValue = 4;
            definition.Parameters.Add(width);
            return definition;
        }

        [Fact]
        public void SavedDefinitionIsListedByTheLibraryWithItsTextsFilesAndValues()
        {
            // The template directory is not created here; saving has to make it under the library.
            DirectoryInfo library = _root.CreateSubdirectory("library");
            DirectoryInfo templateDirectory = new DirectoryInfo(Path.Combine(library.FullName, "Brackets"));
            NewDefinition(templateDirectory).SaveDefinition();

            // The library is expected to hold exactly one subfolder with exactly one template;
            // Assert.Single fails on zero or more.
            ComponentFolder folder = Assert.Single(new ComponentFolder(library.FullName).SubFolders);
            ComponentDefinition loaded = Assert.Single(folder.SubTemplates).Definition;

            Assert.Equal(Path.Combine(templateDirectory.FullName, "Bracket.xml"), loaded.XmlFile.FullName);
            Assert.Equal("Winkel", loaded.LocalizableDisplayName.ToString(German));
            Assert.Equal("An angle bracket", loaded.LocalizableDescription.ToString(English));
            // Two cultures were added in NewDefinition, so two are expected after loading.
            Assert.Equal(2, loaded.LocalizableDisplayName.AllowedCultures.Count);
            // Checked by content: whatever file the loaded icon URI points at must carry the
            // source file's text.
            Assert.Equal("content of bracket.png", File.ReadAllText(loaded.IconUri.LocalPath));
            Assert.Equal(templateDirectory.FullName, Path.GetDirectoryName(loaded.DetailPictureUri.LocalPath));
            Assert.Equal(new[] { "Bracket.sldasm", "Bracket_plate.sldprt" }, loaded.Components.Select(doc => doc.File.Name));
            // TemplateFile of the second document must hold the text written to its source file.
            Assert.Equal("content of Bracket_plate.sldprt", File.ReadAllText(loaded.Components[1].TemplateFile.FullName));
            Assert.Equal("guid-2", loaded.Components[1].Guid);
            Assert.Equal("mm", loaded.Units.Length.ToString());

            ComponentParameter width = Assert.Single(loaded.Parameters);
            Assert.Equal("b", width.Symbol);
            Assert.Equal("Breite", width.LocalizableTitle.ToString(German));
            Assert.Equal(12.5, width.SiValue.Number);
            Assert.Equal(1, width.SiValue.MinValue);
            Assert.Equal(100, width.SiValue.MaxValue);
            Assert.Equal("in", width.ImperialValue.Unit.ToString());
            Assert.Equal(0.5, width.ImperialValue.Number);
            // No imperial minimum was set, so it is expected to come back as NaN.
            Assert.True(double.IsNaN(width.ImperialValue.MinValue));
            Assert.Equal(4, width.ImperialValue.MaxValue);
        }

        [Fact]
        public void RemovedDefinitionLeavesTheLibraryAndItsFilesStay()
        {
            DirectoryInfo library = _root.CreateSubdirectory("library");
            // Here the library root is the template directory, so the definition is listed
            // directly under the library and not in a subfolder.
            NewDefinition(library).SaveDefinition();
            ComponentDefinition listed = Assert.Single(new ComponentFolder(library.FullName).SubTemplates).Definition;

            listed.RemoveDefinition();

            Assert.Empty(new ComponentFolder(library.FullName).SubTemplates);
            // Removing the definition must not delete the document files saved beside it.
            Assert.True(File.Exists(Path.Combine(library.FullName, "Bracket.sldasm")));
        }

        [Fact]
        public void LibraryTreeListsSubfoldersByNameAndMakesComponentsInTheHostsUnits()
        {
            DirectoryInfo library = _root.CreateSubdirectory("library");
            library.CreateSubdirectory("Profiles");
            NewDefinition(library.CreateSubdirectory("Brackets")).SaveDefinition();

            // Inch host units: components made through this folder are expected to use the
            // imperial values.
            ComponentFolder root = new ComponentFolder(library.FullName, new BaseUnits("in", "°"));

            Assert.Equal("library", root.DisplayName);
            // Subfolders are expected in name order, Brackets before Profiles, although Profiles
            // was created first.
            Assert.Equal(new[] { "Brackets", "Profiles" }, root.SubFolders.Select(folder => folder.DisplayName));
            Component component = Assert.Single(root.SubFolders[0].SubTemplates);
            Assert.Equal("in", component.Units.Length.ToString());
            // With imperial host units the parameter leaves SI mode and shows the imperial 0.5
            // instead of the SI 12.5.
            Assert.False(component.Parameters[0].SiMode);
            Assert.Equal(0.5, component.Parameters[0].Value.Number);
            // Without host units a component takes its definition's.
            Assert.Equal("mm", new ComponentFolder(library.FullName).SubFolders[0].SubTemplates[0].Units.Length.ToString());
        }

        [Fact]
        public void ComponentPutsItsFilesInTheWorkingDirectoryAndOwnsItsParameters()
        {
            DirectoryInfo library = _root.CreateSubdirectory("library");
            NewDefinition(library).SaveDefinition();
            Component component = new ComponentFolder(library.FullName).SubTemplates[0];
            DirectoryInfo workingDirectory = _root.CreateSubdirectory("work");

            // After this, each document's File is expected in the working directory while its
            // TemplateFile still points into the library.
            component.WorkingDirectory = workingDirectory;

            Assert.Equal("Bracket", component.Name);
            // Both building the folder and reading DisplayName happen inside the de-DE scope,
            // giving the German name.
            Assert.Equal("Winkel", WithActiveCulture("de-DE", () => new ComponentFolder(library.FullName).SubTemplates[0].DisplayName));
            Assert.Same(component.Components[0], component.RootComponent);
            Assert.Equal(Path.Combine(workingDirectory.FullName, "Bracket_plate.sldprt"), component.Components[1].File.FullName);
            Assert.Equal(Path.Combine(library.FullName, "Bracket_plate.sldprt"), component.Components[1].TemplateFile.FullName);

            // The component's parameters are expected to be separate from the definition's:
            // turning off SiMode on the definition does not reach the component, and writing the
            // component's value leaves the definition's 12.5 as it was.
            component.Definition.Parameters[0].SiMode = false;
            component.Parameters[0].Value.Value = "20mm";
            Assert.True(component.Parameters[0].SiMode);
            Assert.Equal(12.5, component.Definition.Parameters[0].SiValue.Number);
        }

        /// <summary>
        /// The using block restores the thread's cultures even if read throws.
        /// </summary>
        private static string WithActiveCulture(string culture, Func<string> read)
        {
            using (new CultureScope(culture))
            {
                return read();
            }
        }
    }

    public class PhysicalValueTests
    {
        /// <summary>
        /// Accepted forms: blanks around and between number and unit, an exponent with a sign, and
        /// a bare number, whose unit prints as empty.
        /// </summary>
        [Theory]
        [InlineData("12.5mm", 12.5, "mm")]
        [InlineData(" 12.5 mm ", 12.5, "mm")]
        [InlineData("30°", 30, "°")]
        [InlineData("-1e2rad", -100, "rad")]
        [InlineData("7", 7, "")]
        public void TextIsReadAsNumberAndUnit(string text, double number, string unit)
        {
            using (new CultureScope("en-US"))
            {
                PhysicalValue value = new PhysicalValue(text);

                Assert.Equal(number, value.Number);
                Assert.Equal(unit, value.Unit.ToString());
            }
        }

        [Fact]
        public void NumberWithAPointIsReadUnderACommaCulture()
        {
            // Under de-DE the comma is the decimal separator, yet a point must still be read as
            // one.
            using (new CultureScope("de-DE"))
            {
                Assert.Equal(2.5, new PhysicalValue("2.5mm").Number);
                Assert.Equal(2.5, new PhysicalValue("2,5mm").Number);
            }
        }

        [Fact]
        public void BadNumberOrUnknownUnitIsRefused()
        {
            // Text that is no number and an unknown unit both throw ApplicationException; for an
            // unknown unit the message names it.
            Assert.Throws<ApplicationException>(() => new PhysicalValue("twelve mm"));
            ApplicationException error = Assert.Throws<ApplicationException>(() => new PhysicalValue("12kg"));
            Assert.Contains("kg", error.Message);
            Assert.Throws<ApplicationException>(() => new PhysicalUnit("yd"));
        }

        [Fact]
        public void RefusedTextKeepsTheValueAndTellsWhyUntilTheNextAcceptedOne()
        {
            using (new CultureScope("en-US"))
            {
                // Limits 5 to 50: 60mm lies above, 4mm below, "x mm" is no number and 20kg has an
                // unknown unit. Each attempt must leave 10mm and put a message under the "Value"
                // key of the indexer.
                PhysicalValue value = new PhysicalValue(10, new PhysicalUnit("mm"));
                value.MinValue = 5;
                value.MaxValue = 50;

                foreach (string refused in new[] { "60mm", "4mm", "x mm", "20kg" })
                {
                    value.Value = refused;
                    Assert.Equal("10mm", value.Value);
                    Assert.NotEqual("", value["Value"]);
                }

                // The number 25 lies within 5 to 50, so it is accepted even though 25 cm is more
                // than 50 mm; the message clears and the value takes the cm unit.
                value.Value = "25cm";
                Assert.Equal("", value["Value"]);
                Assert.Equal(25, value.Number);
                Assert.Equal("cm", value.Unit.ToString());
            }
        }

        [Fact]
        public void UnitsKnowImperialAndValuesSortByNumber()
        {
            Assert.True(new PhysicalUnit("in").ImperialUnit);
            Assert.True(new PhysicalUnit("ft").ImperialUnit);
            Assert.False(new PhysicalUnit("mm").ImperialUnit);
            Assert.False(new PhysicalUnit("°").ImperialUnit);

            var thicknesses = new[] { 3.0, 1.5, 2.0 }.Select(n => new PhysicalValue(n, new PhysicalUnit("mm"))).ToList();
            // ComparePhysicalValue serves as the Comparison delegate for List.Sort, ordering by
            // Number.
            thicknesses.Sort(PhysicalValue.ComparePhysicalValue);
            Assert.Equal(new[] { 1.5, 2.0, 3.0 }, thicknesses.Select(v => v.Number));
        }
    }

    public class LocalizableStringTests
    {
        [Fact]
        public void CultureWithoutTextReadsTheFirstCulturesTextAndRemovedCultureFallsBack()
        {
            // With no text at all any culture reads as empty.
            LocalizableString title = new LocalizableString();
            Assert.Equal("", title.ToString(new CultureInfo("en-US")));

            title.AddString("Width", new CultureInfo("en-US"));
            title.AddString("Breite", new CultureInfo("de-DE"));
            // A second AddString for en-US replaces that culture's text instead of adding one.
            title.AddString("Width b", new CultureInfo("en-US"));

            Assert.Equal("Width b", title.Default);
            // Default and a culture with no text, fr-FR, both read the first culture added, en-US.
            Assert.Equal("Width b", title.ToString(new CultureInfo("fr-FR")));
            Assert.Equal("Breite", title.ToString(new CultureInfo("de-DE")));

            // After removal de-DE falls back the same way and only en-US is left allowed.
            title.RemoveString(new CultureInfo("de-DE"));
            Assert.Equal("Width b", title.ToString(new CultureInfo("de-DE")));
            Assert.Single(title.AllowedCultures);
        }
    }

    public class ConfigTests
    {
        [Fact]
        public void LibraryPathIsTheFolderConfigXmlNamesBesideTheAssembly()
        {
            // Config.Load is expected to give an existing folder named Library directly in the
            // test assembly's base directory.
            DirectoryInfo library = Config.Load().LibraryPath;

            Assert.True(library.Exists);
            Assert.Equal("Library", library.Name);
            // TrimEnd drops the trailing separator BaseDirectory carries, so the string matches
            // Parent.FullName.
            Assert.Equal(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar), library.Parent.FullName);
        }
    }
}
