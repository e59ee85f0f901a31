/*
 * A WPF view model for editing one ComponentDefinition in a dialog. Scalar properties read and
 * write straight through to the shared model. Two side lists, components and parameter view
 * models, mirror the model's Components and Parameters, and the add and remove commands change
 * both sides together. Culture and SI-mode changes are pushed down to every parameter view model.
 * Saving first runs CheckInput; when that passes, handlers are notified through events, and only
 * HandleMode.Edit saves the model here. Each command catches its own exceptions and shows the
 * message in a box.
 */
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.Properties;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.View;
using Melradex.Software.Shared.Tools.Localisation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FileInfo = System.IO.FileInfo;
using Settings = Melradex.Software.Cad.ComponentManager.Ui.Wpf.Properties.Settings;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// Change notification comes from the base class's OnPropertyChanged. The plain List&lt;T&gt;
    /// collections are refreshed through their default CollectionView after each change.
    /// </summary>
    public class ComponentDefinitionViewModel : ViewModelBase
    {
        /// <summary>
        /// Every setter and command writes into this instance at once. CancelDefinition only raises
        /// an event, so edits already made stay in the model after a cancel.
        /// </summary>
        private ComponentDefinition _model;
        /// <summary>
        /// A snapshot of the parameter Ids present at construction. For duplicate Ids the first
        /// parameter wins. Later adds and removes do not touch it, so CheckInput in Create mode can
        /// list the Ids that were not in this original set.
        /// </summary>
        private Dictionary<string, ComponentParameter> _modelParameters;

        /// <summary>
        /// Raised after a successful save and after RemoveDefinition, carrying the same model both
        /// times.
        /// </summary>
        public event EventHandler<EventArgs<ComponentDefinition>> OkNotifyEvent;
        /// <summary>
        /// Raised with null event args.
        /// </summary>
        public event EventHandler CancelNotifyEvent;
        /// <summary>
        /// Raised twice per save, once for the icon and once for the detail picture, each time with
        /// a file URI inside the template directory.
        /// </summary>
        public event EventHandler<EventArgs<Uri>> CloseMediaSourceEvent;

        #region Properties

        /// <summary>
        /// Exposes only the bare file name. The setter rebuilds a full path: with template
        /// directory C:\Lib, the value "Bracket" becomes C:\Lib\Bracket.xml, and the getter then
        /// returns "Bracket". Changing TemplateDirectory later does not rebuild this path.
        /// </summary>
        public string XmlFile
        {
            get
            {
                // A null file reads as empty, and CheckInput reports an empty value as missing.
                if (_model.XmlFile != null)
                {
                    return (Path.GetFileNameWithoutExtension(_model.XmlFile.Name));
                }
                return "";
            }
            set
            {
                // Reading TemplateDirectory here can itself fill in the model's directory from the
                // settings or the library path.
                _model.XmlFile = new FileInfo(Path.Combine(TemplateDirectory, value + ".xml"));
            }
        }

        public string TemplateDirectory
        {
            // This getter has side effects. Its order is the model's directory if set, then the
            // library path if the stored setting is empty, otherwise the setting. Either fallback
            // is written into the model, so later code that reads _model.TemplateDirectory
            // directly finds a value.
            get
            {
                if (_model.TemplateDirectory != null)
                {
                    return _model.TemplateDirectory.FullName;
                }
                else if (String.IsNullOrEmpty(Settings.Default.NewComponentDefinitionTemplateDirectory))
                {
                    _model.TemplateDirectory = Config.Load().LibraryPath;
                    return _model.TemplateDirectory.FullName;
                }
                else
                {
                    _model.TemplateDirectory = new DirectoryInfo(Settings.Default.NewComponentDefinitionTemplateDirectory);
                    // Returns the raw setting text rather than DirectoryInfo.FullName, so the
                    // first read can differ in form from later reads, which go through the first
                    // branch.
                    return Settings.Default.NewComponentDefinitionTemplateDirectory;
                }
            }
            set
            {
                _model.TemplateDirectory = new DirectoryInfo(value);
                // Persisting the choice makes it the starting directory the next time a model
                // without a template directory is shown.
                Settings.Default.NewComponentDefinitionTemplateDirectory = value;
            }
        }

        public string DisplayName
        {
            // Text for SelectedCulture only. Switching culture changes what this returns, and the
            // SelectedCulture setter raises the change for it.
            get
            {
                return _model.LocalizableDisplayName.ToString(SelectedCulture);
            }
            set
            {
                // Writes under the selected culture only; other cultures keep their own text.
                _model.LocalizableDisplayName.AddString(value, SelectedCulture);
            }
        }

        public string Description
        {
            get
            {
                return _model.LocalizableDescription.ToString(SelectedCulture);
            }
            set
            {
                _model.LocalizableDescription.AddString(value, SelectedCulture);
            }
        }

        public Uri IconUri
        {
            get
            {
                return _model.IconUri;
            }
            // Raises no change notification itself; ChooseIcon raises "IconUri" after assigning.
            set
            {
                _model.IconUri = value;
            }
        }

        public string IconName
        {
            get
            {
                return (Path.GetFileName(_model.IconUri.ToString()));
            }
        }

        public HandleMode HandleMode
        {
            get;
            set;
        }

        public BitmapImage DetailPicture
        {
            // A new BitmapImage is decoded on every read, so each read of this property loads the
            // file again.
            get
            {
                try
                {
                    BitmapImage pictureFromResource = new BitmapImage();
                    pictureFromResource.BeginInit();
                    // OnLoad reads the whole image during EndInit instead of deferring it.
                    pictureFromResource.CacheOption = BitmapCacheOption.OnLoad;
                    pictureFromResource.UriSource = _model.DetailPictureUri;
                    pictureFromResource.EndInit();
                    return pictureFromResource;
                }
                catch
                {
                    // Any failure, including a null DetailPictureUri or an undecodable file,
                    // yields null. ChooseDetailPicture and CheckInput read null as "no picture".
                    return null;
                }
            }
        }

        public string DetailPictureName
        {
            get
            {
                return (Path.GetFileName(_model.DetailPictureUri.ToString()));
            }
        }

        public List<SelectableFileInfo> Components
        {
            get
            {
                // Returns the live list. AddComponent and RemoveComponent keep it paired with
                // _model.Components by file path.
                return _components;
            }
        }

        public bool SiMode
        {
            get
            {
                return _siMode;
            }
            set
            {
                // Parameters are updated and the view refreshed only on an actual change.
                if (_siMode != value)
                {
                    foreach (var parameter in Parameters)
                    {
                        parameter.SiMode = value;
                    }
                    _siMode = value;
                    OnPropertyChanged("Parameters");
                    CollectionViewSource.GetDefaultView(Parameters).Refresh();
                }

                // This block runs on every assignment, even an unchanged one. Units are replaced
                // when none exist or when the length unit disagrees with the requested mode. For
                // example, with an imperial length unit and value true, ImperialUnit == true
                // matches and the units become mm. A metric length unit with value true is left as
                // it is. The angle unit is degrees either way.
                if (_model.Units.Length == null || _model.Units.Length.ImperialUnit == value)
                {
                    if (value == true)
                    {
                        _model.Units = new BaseUnits("mm", "°");
                    }
                    else
                    {
                        _model.Units = new BaseUnits("in", "°");
                    }
                }

                // Stored as text. The constructor reads it back with Equals("True"), so any other
                // stored text means imperial.
                Settings.Default.MelradexSiMode = value ? "True" : "False";
            }
        }

        public List<ComponentParameterViewModel> Parameters
        {
            get
            {
                return _parameters;
            }
        }

        public ComponentDefinitionViewModel SelectedComponentDefinition
        {
            get
            {
                // Returns the instance itself so bindings can reach the view model through a
                // property path.
                return this;
            }
        }

        /// <summary>
        /// A live view of the display name's culture keys, so additions and removals show up here.
        /// The description's cultures are not consulted; AddCulture and RemoveCulture change both
        /// together.
        /// </summary>
        public Dictionary<CultureInfo, string>.KeyCollection Cultures
        {
            get
            {
                return _model.LocalizableDisplayName.AllowedCultures;
            }
        }

        public CultureInfo SelectedCulture
        {
            get
            {
                return _selectedCulture;
            }
            // Does not raise a change for SelectedCulture itself. AddCulture and RemoveCulture
            // raise it after assigning.
            set
            {
                _selectedCulture = value;

                // Each parameter view model keeps its own culture, so the new one is pushed to
                // each before DisplayName and Description are re-read.
                foreach (var parameter in Parameters)
                {
                    parameter.SelectedCulture = value;
                }
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("Description");
            }
        }
        #endregion

        /// <summary>
        /// Order matters here: _parameters must exist before SiMode is assigned, because its setter
        /// loops over Parameters. _selectedCulture is assigned last through the field, so the
        /// parameter view models are not given a culture here.
        /// </summary>
        public ComponentDefinitionViewModel(ComponentDefinition model)
        {
            _model = model;
            this.HandleMode = Wpf.ViewModel.HandleMode.Undefined;
            _components = new List<SelectableFileInfo>();

            foreach (ComponentDoc component in _model.Components)
            {
                // The entry wraps TemplateFile, and RemoveComponent later matches on
                // TemplateFile.FullName.
                _components.Add(new SelectableFileInfo(component.TemplateFile));
            }

            _parameters = new List<ComponentParameterViewModel>();
            _modelParameters = new Dictionary<string, ComponentParameter>();
            foreach (var parameter in _model.Parameters)
            {
                _parameters.Add(new ComponentParameterViewModel(parameter));
                // Duplicate Ids all get a view model, but only the first is recorded in
                // _modelParameters.
                if (!_modelParameters.ContainsKey(parameter.Id))
                {
                    _modelParameters.Add(parameter.Id, parameter);
                }
            }

            // The model's own length unit takes precedence over the stored setting. Because
            // _siMode starts false, an imperial model leaves the parameters untouched, while a
            // model with no units and a stored "False" gets inch units from the setter.
            if (_model.Units.Length != null)
            {
                SiMode = !_model.Units.Length.ImperialUnit;
            }
            else
            {
                SiMode = Settings.Default.MelradexSiMode.Equals("True");
            }

            _selectedCulture = LocalizableString.ActiveCulture;
        }

        #region Commands

        public ICommand ChooseDestinationCommand
        {
            // Created once on first read and cached in its field, so bindings see the same
            // instance. The command parameter is ignored; the other command getters below follow
            // the same pattern.
            get
            {
                if (_chooseDestinationCommand == null)
                {
                    _chooseDestinationCommand = new RelayCommand((param) =>
                    {
                        ChooseDestination();
                    });
                }
                return _chooseDestinationCommand;
            }
        }

        /// <summary>
        /// Opens a folder browser seeded with the current template directory; reading that property
        /// may set the model's directory as a side effect.
        /// </summary>
        private void ChooseDestination()
        {
            try
            {
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                folderDialog.Description = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_52;
                if (string.IsNullOrEmpty(TemplateDirectory))
                {
                    folderDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
                else
                {
                    folderDialog.SelectedPath = TemplateDirectory;
                }
                var result = folderDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The setter updates both the model and the stored setting. XmlFile's full
                    // path is not rebuilt, but CheckInput recombines the XML name with the new
                    // directory.
                    TemplateDirectory = folderDialog.SelectedPath;
                    OnPropertyChanged("TemplateDirectory");
                }

            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }
        public ICommand ChooseIconCommand
        {
            get
            {
                if (_chooseIconCommand == null)
                {
                    _chooseIconCommand = new RelayCommand((param) =>
                    {
                        ChooseIcon();
                    });
                }
                return _chooseIconCommand;
            }
        }

        /// <summary>
        /// Lets the user pick the icon file. The starting folder is the current icon's folder if
        /// there is one, otherwise the common application data folder.
        /// </summary>
        private void ChooseIcon()
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                if (IconUri == null)
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
                else
                {
                    // LocalPath turns the file URI back into a Windows path before taking its
                    // directory.
                    dialog.InitialDirectory = Path.GetDirectoryName(IconUri.LocalPath);
                }

                dialog.Filter = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_Video_files + " (*.avi; *.wmv)|*.avi;*wmv|" +
                                Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_Image_files + "(*.bmp; *.jpg; *.gif; *.png)|*.bmp;*.jpg;*.gif;*.png|" +
                                Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_All_files + " (*.*)|*.*";
                // FilterIndex is one-based, so the first entry, the video filter, is preselected.
                dialog.FilterIndex = 1;
                // Restores the process's current directory after the dialog closes.
                dialog.RestoreDirectory = true;

                dialog.Multiselect = false;

                if (dialog.ShowDialog() == DialogResult.OK)
                {

                    // FileName is absolute, so the Uri constructor yields a file URI.
                    IconUri = new Uri(dialog.FileName);
                    OnPropertyChanged("IconUri");
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand ChooseDetailPictureCommand
        {
            get
            {
                if (_chooseDetailPictureCommand == null)
                {
                    _chooseDetailPictureCommand = new RelayCommand((param) =>
                    {
                        ChooseDetailPicture();
                    });
                }
                return _chooseDetailPictureCommand;
            }
        }

        /// <summary>
        /// Lets the user pick the detail picture, written to the model's DetailPictureUri.
        /// </summary>
        private void ChooseDetailPicture()
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                // Reading DetailPicture decodes the file; if it cannot be loaded, the dialog
                // starts in the common application data folder.
                if (DetailPicture == null)
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
                else
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(DetailPicture.UriSource.LocalPath);
                }

                dialog.Filter = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_Image_files +
                                "(*.bmp; *.jpg; *.gif; *.png)|*.bmp;*.jpg;*.gif;*.png|" +
                                Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_All_files +
                                " (*.*)|*.*";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;

                dialog.Multiselect = false;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _model.DetailPictureUri = new Uri(dialog.FileName);
                    // Notifying DetailPicture makes the binding read the getter again, which
                    // builds a new bitmap from the new URI. DetailPictureName is not notified.
                    OnPropertyChanged("DetailPicture");
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand AddComponentCommand
        {
            get
            {
                if (_addComponentCommand == null)
                {
                    _addComponentCommand = new RelayCommand((param) =>
                    {
                        AddComponent();
                    });
                }
                return _addComponentCommand;
            }
        }

        /// <summary>
        /// Adds one chosen part or assembly file to both the view list and the model.
        /// </summary>
        private void AddComponent()
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                // An empty XmlFile means no target file yet, so the dialog starts in the common
                // application data folder; otherwise it starts beside the XML file.
                if (string.IsNullOrEmpty(XmlFile.ToString()))
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
                else
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(_model.XmlFile.FullName);
                }

                dialog.Filter = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_SolidWorks_documents +
                                "(*.sldprt; *.sldasm)|*.sldprt;*.sldasm|" +
                                Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_All_files +
                                " (*.*)|*.*";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;

                dialog.Multiselect = false;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    FileInfo file = new FileInfo(dialog.FileName);
                    Components.Add(new SelectableFileInfo(file));
                    // Each new model entry gets a fresh GUID string.
                    _model.Components.Add(new ComponentDoc(file, Guid.NewGuid().ToString()));
                    OnPropertyChanged("Components");
                    // List<T> raises no collection change events, so the default view is refreshed
                    // by hand.
                    CollectionViewSource.GetDefaultView(Components).Refresh();
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand RemoveComponentCommand
        {
            get
            {
                if (_removeComponentCommand == null)
                {
                    _removeComponentCommand = new RelayCommand((param) =>
                    {
                        RemoveComponent();
                    });
                }
                return _removeComponentCommand;
            }
        }

        /// <summary>
        /// Removes every selected component from both lists, matching view to model by full path.
        /// </summary>
        private void RemoveComponent()
        {
            try
            {
                // Selected entries are gathered first, because removing from a List<T> while
                // enumerating it throws.
                List<SelectableFileInfo> selectedComponents = new List<SelectableFileInfo>();
                foreach (var component in Components)
                {
                    if (component.IsSelected)
                    {
                        selectedComponents.Add(component);
                    }
                }
                foreach (var selectedComponent in selectedComponents)
                {
                    Components.Remove(selectedComponent);
                    ComponentDoc doc = null;
                    foreach (var component in _model.Components)
                    {
                        // Ordinal, case-sensitive path comparison; the first matching doc is
                        // taken.
                        if (component.TemplateFile.FullName.Equals(selectedComponent.File.FullName))
                        {
                            doc = component;
                            break;
                        }
                    }
                    if (doc != null)
                    {
                        _model.Components.Remove(doc);
                    }
                    else
                    {
                        // Caught below and shown to the user. Removals done before the throw stay
                        // in effect, and the refresh at the end is skipped.
                        throw new ApplicationException("ComponentDoc konnte nicht gefunden werden");
                    }
                }
                OnPropertyChanged("Components");
                CollectionViewSource.GetDefaultView(Components).Refresh();
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand AddParameterCommand
        {
            get
            {
                if (_addParameterCommand == null)
                {
                    _addParameterCommand = new RelayCommand((param) =>
                    {
                        AddParameter();
                    });
                }
                return _addParameterCommand;
            }
        }

        /// <summary>
        /// Adds a parameter built from a fixed string to both lists. In Create mode CheckInput will
        /// list it when its Id is not among those present at construction.
        /// </summary>
        private void AddParameter()
        {
            try
            {
                ComponentParameter parameter = new ComponentParameter("MelradexNewParameter");
                Parameters.Add(new ComponentParameterViewModel(parameter));
                _model.Parameters.Add(parameter);
                OnPropertyChanged("Parameters");
                CollectionViewSource.GetDefaultView(Parameters).Refresh();
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand RemoveParameterCommand
        {
            get
            {
                if (_removeParameterCommand == null)
                {
                    _removeParameterCommand = new RelayCommand((param) =>
                    {
                        RemoveParameter();
                    });
                }
                return _removeParameterCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation and then removes every selected parameter from both lists.
        /// </summary>
        private void RemoveParameter()
        {
            string selectedParameterMessage = "";
            try
            {
                List<ComponentParameterViewModel> selectedParameters = new List<ComponentParameterViewModel>();
                foreach (var parameter in Parameters)
                {
                    if (parameter.IsSelected)
                    {
                        selectedParameters.Add(parameter);
                        // Builds the bullet list used only when more than one parameter is
                        // selected.
                        selectedParameterMessage += "\n\r - " + parameter.DisplayName;
                    }
                }
                selectedParameterMessage += "\n\r";

                if (selectedParameters.Count == 1)
                {
                    // With one selection, the prompt shows that parameter's Name, and No is the
                    // default button.
                    if (System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_81, selectedParameters[0].Name), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                    {
                        return;
                    }
                }
                else if (selectedParameters.Count > 1)
                {
                    if (System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_82, selectedParameterMessage), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                    {
                        return;
                    }
                }
                else if (selectedParameters.Count == 0)
                {
                    // With no selection, an information box is shown. The loop below then has
                    // nothing to remove and only the refresh runs.
                    System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_83), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }

                foreach (var selectedParameter in selectedParameters)
                {
                    Parameters.Remove(selectedParameter);
                    // The model list is changed by reference through the wrapped Parameter.
                    _model.Parameters.Remove(selectedParameter.Parameter);
                }

                OnPropertyChanged("Parameters");
                CollectionViewSource.GetDefaultView(Parameters).Refresh();
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand AddCultureCommand
        {
            get
            {
                if (_addCultureCommand == null)
                {
                    _addCultureCommand = new RelayCommand((param) =>
                    {
                        AddCulture();
                    });
                }
                return _addCultureCommand;
            }
        }

        /// <summary>
        /// Opens the culture picker and, on an OK result with a culture, adds that culture to every
        /// localized string.
        /// </summary>
        private void AddCulture()
        {
            try
            {
                CultureSelectionWindow cultureSelectionWindow = new CultureSelectionWindow();
                cultureSelectionWindow.ShowDialog();

                // DialogResult is nullable; closing without a result leaves it null and nothing
                // happens.
                if (cultureSelectionWindow.DialogResult.HasValue)
                {
                    if (cultureSelectionWindow.DialogResult.Value == true)
                    {
                        CultureInfo newCulture = cultureSelectionWindow.GetSelectedCulture();
                        if (newCulture != null)
                        {
                            // Each string for the new culture starts as a copy of its Default
                            // text, so switching to it shows the default text instead of empty
                            // fields.
                            _model.LocalizableDisplayName.AddString(_model.LocalizableDisplayName.Default, newCulture);
                            _model.LocalizableDescription.AddString(_model.LocalizableDescription.Default, newCulture);
                            foreach (var parameter in Parameters)
                            {
                                parameter.LocalizedDisplayName.AddString(parameter.LocalizedDisplayName.Default, newCulture);
                            }
                            // Selecting the new culture pushes it to the parameters and refreshes
                            // DisplayName and Description.
                            SelectedCulture = newCulture;
                            OnPropertyChanged("SelectedCulture");
                            OnPropertyChanged("Cultures");
                            CollectionViewSource.GetDefaultView(Cultures).Refresh();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand RemoveCultureCommand
        {
            get
            {
                if (_removeCultureCommand == null)
                {
                    _removeCultureCommand = new RelayCommand((param) =>
                    {
                        RemoveCulture();
                    });
                }
                return _removeCultureCommand;
            }
        }

        /// <summary>
        /// After a yes/no confirmation, removes the selected culture's text from the display name,
        /// the description and every parameter.
        /// </summary>
        private void RemoveCulture()
        {
            try
            {
                if (System.Windows.MessageBox.Show(String.Format("Einträge zur Sprache \"{0}\" wirklich löschen?", SelectedCulture.DisplayName), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
                {
                    _model.LocalizableDisplayName.RemoveString(SelectedCulture);
                    _model.LocalizableDescription.RemoveString(SelectedCulture);
                    foreach (var parameter in Parameters)
                    {
                        parameter.LocalizedDisplayName.RemoveString(SelectedCulture);
                    }
                    // The first key in the dictionary's enumeration order becomes the new
                    // selection.
                    var cultureEnumerator = Cultures.GetEnumerator();
                    cultureEnumerator.MoveNext();
                    SelectedCulture = cultureEnumerator.Current;
                    OnPropertyChanged("SelectedCulture");
                    OnPropertyChanged("Cultures");
                    CollectionViewSource.GetDefaultView(Cultures).Refresh();
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand RemoveDefinitionCommand
        {
            get
            {
                if (_removeDefinitionCommand == null)
                {
                    _removeDefinitionCommand = new RelayCommand((param) =>
                    {
                        RemoveDefinition();
                    });
                }
                return _removeDefinitionCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation, removes the definition through the model, then raises the same
        /// OkNotifyEvent as a save.
        /// </summary>
        private void RemoveDefinition()
        {
            try
            {
                if (System.Windows.MessageBox.Show(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_Really_Remove_question, Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    _model.RemoveDefinition();
                    if (OkNotifyEvent != null)
                    {
                        OkNotifyEvent(this, new EventArgs<ComponentDefinition>(_model));
                    }
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }
        public ICommand SaveDefinitionCommand
        {
            get
            {
                if (_saveDefinitionCommand == null)
                {
                    _saveDefinitionCommand = new RelayCommand((param) =>
                    {
                        SaveDefinition();
                    });
                }
                return _saveDefinitionCommand;
            }
        }

        /// <summary>
        /// Validates first. On success it drops unchosen parameters from the model, raises the
        /// media events, saves only in Edit mode, and raises OkNotifyEvent. In Create mode the
        /// model is passed on unsaved.
        /// </summary>
        private void SaveDefinition()
        {
            try
            {
                string message;
                if (CheckInput(out message))
                {
                    foreach (var parameter in Parameters)
                    {
                        // Only the model list loses the unchosen parameters; Parameters keeps its
                        // view models.
                        if (!parameter.IsChosen)
                        {
                            _model.Parameters.Remove(parameter.Parameter);
                        }
                    }
                    if (CloseMediaSourceEvent != null)
                    {
                        // The URIs point at the template directory, not at the source files. An
                        // icon at C:\Temp\a.png with template directory D:\Lib gives D:\Lib\a.png.
                        // CheckInput has already rejected a null IconUri and an unloadable detail
                        // picture, so both LocalPath reads have values.
                        CloseMediaSourceEvent(this, new EventArgs<Uri>(new Uri(Path.Combine(_model.TemplateDirectory.FullName, Path.GetFileName(_model.IconUri.LocalPath)))));
                        CloseMediaSourceEvent(this, new EventArgs<Uri>(new Uri(Path.Combine(_model.TemplateDirectory.FullName, Path.GetFileName(_model.DetailPictureUri.LocalPath)))));
                    }

                    if (this.HandleMode == Wpf.ViewModel.HandleMode.Edit)
                    {
                        _model.SaveDefinition();
                    }
                    if (OkNotifyEvent != null)
                    {
                        OkNotifyEvent(this, new EventArgs<ComponentDefinition>(_model));
                    }
                }
                else
                {
                    // A false result with an empty message means the user declined one of
                    // CheckInput's questions, so nothing more is shown.
                    if (!string.IsNullOrEmpty(message))
                    {
                        MelradexMessageBox.Show(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_50 + message);
                    }
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand CancelDefinitionCommand
        {
            get
            {
                if (_cancelDefinitionCommand == null)
                {
                    _cancelDefinitionCommand = new RelayCommand((param) =>
                    {
                        CancelDefinition();
                    });
                }
                return _cancelDefinitionCommand;
            }
        }

        /// <summary>
        /// Only raises the event; nothing in the model is reverted.
        /// </summary>
        private void CancelDefinition()
        {
            if (CancelNotifyEvent != null)
            {
                CancelNotifyEvent(this, null);
            }
        }
        #endregion

        /// <summary>
        /// Works in two phases. First it gathers every missing or invalid field into message, each
        /// entry prefixed with a line break, and returns false if any were found. Then, in Create
        /// mode only, it asks a series of yes/no questions. A No clears message and returns false,
        /// so SaveDefinition shows nothing further.
        /// </summary>
        private bool CheckInput(out string message)
        {
            message = "";
            foreach (var parameter in Parameters)
            {
                // A non-empty Error string on a parameter view model counts as invalid input.
                if (!string.IsNullOrEmpty(parameter.Error))
                {
                    message += "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_8 + " \"" + parameter.DisplayName + "\"";
                }
            }
            if (string.IsNullOrEmpty(XmlFile))
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_20;
            }
            if (string.IsNullOrEmpty(TemplateDirectory))
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_21;
            }
            if (string.IsNullOrEmpty(DisplayName))
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_22;
            }
            if (string.IsNullOrEmpty(Description))
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_23;
            }
            if (IconUri == null)
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_51;
            }
            // Reading DetailPicture decodes the file, so a picture that cannot be loaded counts as
            // missing.
            if (DetailPicture == null)
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_26;
            }
            if (Components.Count == 0)
            {
                message = message + "\n\r" + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_5;
            }
            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }

            if (this.HandleMode == Wpf.ViewModel.HandleMode.Create)
            {
                message = "";
                foreach (var parameter in Parameters)
                {
                    // Lists parameters whose Id was not present at construction; Yes lets the save
                    // go on.
                    if (!_modelParameters.ContainsKey(parameter.Id))
                    {
                        message = message + "\n\r - " + parameter.Id;
                    }
                }
                if (!string.IsNullOrEmpty(message))
                {
                    if (System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_116, message), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                    {
                        message = "";
                        return false;
                    }
                }
                message = "";

                // A write probe on each component that already exists in the target directory.
                // File.OpenWrite neither truncates nor, behind the Exists check, creates the file,
                // and the handle is closed at once. A locked or read-only file throws.
                try
                {
                    foreach (var component in _model.Components)
                    {
                        string componentPath = Path.Combine(_model.TemplateDirectory.FullName, component.File.Name);
                        if (File.Exists(componentPath))
                        {
                            // Holds the path being probed so the error box can name the file that
                            // failed.
                            message = componentPath;
                            File.OpenWrite(componentPath).Close();
                        }
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_63, message), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return false;
                }

                // A non-empty message here means at least one component file already exists in the
                // target directory, which leads to a yes/no question naming that directory.
                if (!string.IsNullOrEmpty(message))
                {
                    message = "";
                    if (System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_60, _model.TemplateDirectory.FullName), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                    {
                        return false;
                    }
                }
                // Rebuilt from the current template directory, so the check follows a directory
                // chosen after XmlFile was set.
                string xmlPath = Path.Combine(_model.TemplateDirectory.FullName, Path.GetFileName(_model.XmlFile.Name));
                if (File.Exists(xmlPath))
                {
                    if (System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_114, xmlPath), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                    {
                        return false;
                    }
                }
                string templateDirectory = _model.TemplateDirectory.FullName;
                string libraryDirectory = Config.Load().LibraryPath.FullName;
                // An ordinal, case-sensitive substring test: with library C:\Lib, a template
                // directory of C:\Lib\Pumps passes without a question.
                if (!templateDirectory.Contains(libraryDirectory))
                {
                    if (System.Windows.MessageBox.Show(String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_80, templateDirectory), Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                    {
                        return false;
                    }
                }
            }

            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #region private variables
        private RelayCommand _removeCultureCommand;
        private RelayCommand _chooseIconCommand;
        private RelayCommand _removeDefinitionCommand;
        /// <summary>
        /// View-side component entries built in the constructor from the model's ComponentDocs.
        /// </summary>
        private List<SelectableFileInfo> _components;
        private RelayCommand _chooseDetailPictureCommand;
        /// <summary>
        /// Starts false; the constructor's first SiMode assignment is compared against this value.
        /// </summary>
        private bool _siMode;
        /// <summary>
        /// View models built in the constructor, one per model parameter, including duplicates.
        /// </summary>
        private List<ComponentParameterViewModel> _parameters;
        private CultureInfo _selectedCulture;

        #endregion

        #region Command Region

        /// <summary>
        /// Each stays null until its command property is first read.
        /// </summary>
        private RelayCommand _chooseDestinationCommand = null;
        private RelayCommand _addComponentCommand = null;
        private RelayCommand _removeComponentCommand = null;
        private RelayCommand _addParameterCommand = null;
        private RelayCommand _removeParameterCommand = null;
        private RelayCommand _addCultureCommand = null;
        private RelayCommand _saveDefinitionCommand = null;
        private RelayCommand _cancelDefinitionCommand = null;

        #endregion

        /// <summary>
        /// Pairs a component file with the selection flag that RemoveComponent reads. The plain
        /// properties raise no change notifications.
        /// </summary>
        public class SelectableFileInfo
        {
            public FileInfo File { get; set; }
            public bool IsSelected { get; set; }

            public SelectableFileInfo(FileInfo file)
            {
                IsSelected = false;
                File = file;
            }
        }
    }
}
