using System.IO;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A part or assembly document of a definition or component.
    /// </summary>
    public class ComponentDoc
    {
        public ComponentDoc(FileInfo templateFile, string guid)
        {
            TemplateFile = templateFile;
            File = new FileInfo(templateFile.FullName);
            Guid = guid;
        }

        /// <summary>
        /// The file the document comes from.
        /// </summary>
        public FileInfo TemplateFile { get; set; }

        /// <summary>
        /// The file the document becomes: in a definition its name in the template directory, in a
        /// component its target in the working directory.
        /// </summary>
        public FileInfo File { get; set; }

        public string Guid { get; private set; }
    }
}
