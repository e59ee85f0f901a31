using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A component definition: its texts, pictures, documents and parameters, kept as an XML file
    /// in its template directory beside the files it names.
    /// </summary>
    public class ComponentDefinition
    {
        /// <summary>
        /// A new definition: no XML file, no template directory, no length unit yet.
        /// </summary>
        public ComponentDefinition()
        {
            LocalizableDisplayName = new LocalizableString();
            LocalizableDescription = new LocalizableString();
            Components = new List<ComponentDoc>();
            Parameters = new List<ComponentParameter>();
            Units = new BaseUnits(null, "°");
        }

        /// <summary>
        /// Loads the definition saved in the XML file.
        /// </summary>
        public ComponentDefinition(FileInfo xml)
            : this()
        {
            XmlFile = xml;
            TemplateDirectory = xml.Directory;
            XElement root = XDocument.Load(xml.FullName).Root;
            TextsFromXml(root.Element("DisplayName"), LocalizableDisplayName);
            TextsFromXml(root.Element("Description"), LocalizableDescription);
            IconUri = FileUri((string)root.Element("Icon"));
            DetailPictureUri = FileUri((string)root.Element("DetailPicture"));
            XElement units = root.Element("Units");
            Units = new BaseUnits((string)units.Attribute("length"), (string)units.Attribute("angle"));
            foreach (XElement document in root.Element("Documents").Elements("Document"))
            {
                Components.Add(new ComponentDoc(new FileInfo(Path.Combine(TemplateDirectory.FullName, (string)document.Attribute("file"))), (string)document.Attribute("guid")));
            }
            foreach (XElement parameter in root.Element("Parameters").Elements("Parameter"))
            {
                Parameters.Add(ComponentParameter.FromXml(parameter));
            }
        }

        public FileInfo XmlFile { get; set; }

        public DirectoryInfo TemplateDirectory { get; set; }

        public LocalizableString LocalizableDisplayName { get; private set; }

        public LocalizableString LocalizableDescription { get; private set; }

        public Uri IconUri { get; set; }

        public Uri DetailPictureUri { get; set; }

        public List<ComponentDoc> Components { get; private set; }

        public List<ComponentParameter> Parameters { get; private set; }

        public BaseUnits Units { get; set; }

        /// <summary>
        /// Copies the icon, the detail picture and the documents into the template directory where
        /// they lie elsewhere, then writes the definition there under the XML file's name.
        /// </summary>
        public void SaveDefinition()
        {
            // Create does nothing where the folder exists.
            TemplateDirectory.Create();
            XElement documents = new XElement("Documents");
            foreach (ComponentDoc document in Components)
            {
                documents.Add(new XElement("Document",
                    new XAttribute("file", CopyToTemplateDirectory(document.TemplateFile.FullName, document.File.Name)),
                    new XAttribute("guid", document.Guid ?? "")));
            }
            XElement root = new XElement("ComponentDefinition",
                TextsToXml("DisplayName", LocalizableDisplayName),
                TextsToXml("Description", LocalizableDescription),
                new XElement("Icon", IconUri == null ? "" : CopyToTemplateDirectory(IconUri.LocalPath, Path.GetFileName(IconUri.LocalPath))),
                new XElement("DetailPicture", DetailPictureUri == null ? "" : CopyToTemplateDirectory(DetailPictureUri.LocalPath, Path.GetFileName(DetailPictureUri.LocalPath))),
                new XElement("Units",
                    Units.Length == null ? null : new XAttribute("length", Units.Length.ToString()),
                    new XAttribute("angle", Units.Angle.ToString())),
                documents,
                new XElement("Parameters", Parameters.Select(parameter => parameter.ToXml())));
            XmlFile = new FileInfo(Path.Combine(TemplateDirectory.FullName, XmlFile.Name));
            new XDocument(root).Save(XmlFile.FullName);
        }

        /// <summary>
        /// Deletes the XML file, so the library no longer lists the definition. Its files stay.
        /// </summary>
        public void RemoveDefinition()
        {
            XmlFile.Delete();
        }

        internal static XElement TextsToXml(string name, LocalizableString texts)
        {
            return new XElement(name, texts.AllowedCultures.Select(culture =>
                new XElement("Text", new XAttribute("culture", culture.Name), texts.ToString(culture))));
        }

        internal static void TextsFromXml(XElement element, LocalizableString texts)
        {
            foreach (XElement text in element.Elements("Text"))
            {
                texts.AddString(text.Value, new CultureInfo((string)text.Attribute("culture")));
            }
        }

        /// <summary>
        /// Copies the file into the template directory under the name given, unless it is there
        /// already, and returns that name.
        /// </summary>
        private string CopyToTemplateDirectory(string source, string name)
        {
            string target = Path.Combine(TemplateDirectory.FullName, name);
            if (!String.Equals(Path.GetFullPath(source), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(source, target, true);
            }
            return name;
        }

        private Uri FileUri(string name)
        {
            return String.IsNullOrEmpty(name) ? null : new Uri(Path.Combine(TemplateDirectory.FullName, name));
        }
    }
}
