using System.IO;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// A document of a component, shown by its file name without extension.
    /// </summary>
    public class ComponentDocViewModel : ViewModelBase
    {
        private readonly ComponentDoc _model;

        public ComponentDocViewModel(ComponentDoc model)
        {
            _model = model;
        }

        /// <summary>
        /// Setting it renames the file within its folder; the extension stays.
        /// </summary>
        public string DisplayFile
        {
            get { return Path.GetFileNameWithoutExtension(_model.File.Name); }
            set
            {
                _model.File = new FileInfo(Path.Combine(_model.File.DirectoryName, value + _model.File.Extension));
                OnPropertyChanged("DisplayFile");
            }
        }
    }
}
