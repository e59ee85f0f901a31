/*
 * Turns a component definition into a component to build. Texts are resolved for the current UI
 * culture. Document entries are new and first point at the definition's files. Parameters are
 * copied through their XML form, so edits leave the definition untouched. The units given at
 * construction decide each copy's SI or imperial mode, and setting WorkingDirectory later moves
 * every document's File into that folder under its own file name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A component to be made from a definition: its documents go to the working directory under
    /// the component's name, with its own copies of the definition's parameters.
    /// </summary>
    public class Component
    {
        private DirectoryInfo _workingDirectory;

        /// <summary>
        /// Made in the units given; with none, in the definition's own.
        /// </summary>
        public Component(ComponentDefinition definition, BaseUnits units)
        {
            Definition = definition;
            // A new definition's units have no length unit, which later puts every parameter in SI
            // mode.
            Units = units ?? definition.Units;
            // A culture without its own text falls back to the definition's first text, or to ""
            // when it has none.
            DisplayName = definition.LocalizableDisplayName.ToString(LocalizableString.ActiveCulture);
            Description = definition.LocalizableDescription.ToString(LocalizableString.ActiveCulture);
            IconUri = definition.IconUri;
            DetailPictureUri = definition.DetailPictureUri;
            TemplateDirectory = definition.TemplateDirectory;

            Components = new List<ComponentDoc>();
            foreach (ComponentDoc document in definition.Components)
            {
                // The definition document's File becomes this document's TemplateFile, and its
                // File starts on that same path until WorkingDirectory is set.
                Components.Add(new ComponentDoc(document.File, document.Guid));
            }
            // The root document is the first one, so a definition without documents throws here; a
            // root file Bracket.ipt gives the Name Bracket.
            Name = Path.GetFileNameWithoutExtension(RootComponent.File.Name);

            // Own copies: a view model on the definition switches the definition's parameters.
            Parameters = new List<ComponentParameter>();
            foreach (ComponentParameter parameter in definition.Parameters)
            {
                ComponentParameter copy = ComponentParameter.FromXml(parameter.ToXml());
                // No length unit or a metric one gives SI mode; "in" or "ft" gives imperial mode,
                // and Value then reads ImperialValue.
                copy.SiMode = Units.Length == null || !Units.Length.ImperialUnit;
                Parameters.Add(copy);
            }

            MelradexMaterials = new List<string>();
            MelradexBendingTools = new List<string>();
            MelradexThicknesses = new List<PhysicalValue>();
        }

        public ComponentDefinition Definition { get; private set; }

        public BaseUnits Units { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public Uri IconUri { get; set; }

        public Uri DetailPictureUri { get; set; }

        public DirectoryInfo TemplateDirectory { get; set; }

        public List<ComponentDoc> Components { get; private set; }

        public ComponentDoc RootComponent
        {
            get { return Components[0]; }
        }

        public string Name { get; set; }

        /// <summary>
        /// Setting it moves every document's file into that folder.
        /// </summary>
        public DirectoryInfo WorkingDirectory
        {
            get { return _workingDirectory; }
            set
            {
                _workingDirectory = value;
                foreach (ComponentDoc document in Components)
                {
                    // Only the folder changes: with WorkingDirectory set to Work, a document whose
                    // file is Bracket.ipt points at Work\Bracket.ipt.
                    document.File = new FileInfo(Path.Combine(value.FullName, document.File.Name));
                }
            }
        }

        public List<ComponentParameter> Parameters { get; private set; }

        public bool IsSheetMetalComponent { get; set; }

        public List<string> MelradexMaterials { get; set; }

        public List<string> MelradexBendingTools { get; set; }

        public List<PhysicalValue> MelradexThicknesses { get; set; }

        public string SelectedMelradexMaterial { get; set; }

        public string SelectedMelradexBendingTool { get; set; }

        public PhysicalValue SelectedMelradexThickness { get; set; }
    }
}
