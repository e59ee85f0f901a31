/*
 * Wraps a Component model as a bindable view model for a WPF component dialog and tree. Most
 * properties read and write straight through to the model. The constructor builds one view model
 * per component document, remembering the root one, and one per parameter. It then chooses the
 * unit mode from the model's length unit or from the saved setting. The OK command runs CheckInput
 * and raises OkNotifyEvent with the model only when the check passes; Cancel just raises
 * CancelNotifyEvent.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Melradex.Software.Cad.ComponentManager.Ui.Wpf.Properties;
using Melradex.Software.Shared.Tools.Localisation.Properties;
using Resources = Melradex.Software.Shared.Tools.Localisation.Properties.Resources;
#endregion

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    public class ComponentViewModel : ViewModelBase, ITreeViewItemView
    {
        #region Fields

        /// <summary>
        /// Set by the two-argument constructor; null when the one-argument constructor is used.
        /// </summary>
        private ComponentFolderViewModel _parent;

        /// <summary>
        /// The document view model whose model is the same object as the Component's RootComponent,
        /// picked out by reference comparison in the constructor.
        /// </summary>
        private ComponentDocViewModel _rootComponentDoc;

        private Component _model;

        /// <summary>
        /// Filled once in the constructor in the model's Components order; callers cannot add or
        /// remove documents through it.
        /// </summary>
        private ReadOnlyCollection<ComponentDocViewModel> _componentDocs;

        /// <summary>
        /// One entry per model parameter, in model order, built in the constructor.
        /// </summary>
        private List<ComponentParameterViewModel> _parameters;

        /// <summary>
        /// True means metric units (mm), false means imperial (in).
        /// </summary>
        private bool _siMode;

        private bool _isSelected;

        private RelayCommand _chooseWorkingDirectoryCommand;

        private RelayCommand _componentOkCommand;

        private RelayCommand _componentCancelCommand;
        #endregion

        #region Events
        public event EventHandler OnSelectedEvent;

        public event EventHandler OnSelectionChangedEvent;

        public event EventHandler<EventArgs<Component>> OkNotifyEvent;

        public event EventHandler CancelNotifyEvent;
        #endregion

        #region Properties

        public ReadOnlyCollection<ComponentDocViewModel> ComponentDocs
        {
            get
            {
                return _componentDocs;
            }
        }


        public String DisplayName
        {
            get
            {
                return _model.DisplayName;
            }

            set
            {
                _model.DisplayName = value;
            }
        }

        public String Name
        {
            get
            {
                // Derived from the root document's file name, not from the model's Name, so
                // "Bracket.dat" reads back as "Bracket" whatever was last assigned.
                return Path.GetFileNameWithoutExtension(_model.RootComponent.File.Name);
            }

            set
            {
                // Surrounding spaces are dropped before storing, so "  Frame " is stored as
                // "Frame".
                string newName = value.Trim();

                _model.Name = newName;

                // An empty name is still written to the model but leaves the display file names
                // alone; CheckInput reports the empty name later.
                if (!String.IsNullOrEmpty(newName))
                {
                    string oldName = _rootComponentDoc.DisplayFile;
                    _rootComponentDoc.DisplayFile = newName;
                    // Other documents are renamed only when the root's display name really
                    // changed, by plain substring replacement: with old "Bracket" and new "Frame",
                    // "Bracket_Left" becomes "Frame_Left", and every other occurrence of the old
                    // text is replaced too.
                    if (!oldName.Equals(_rootComponentDoc.DisplayFile))
                    {
                        foreach (ComponentDocViewModel componentDoc in this.ComponentDocs)
                        {
                            if (componentDoc != _rootComponentDoc)
                            {
                                componentDoc.DisplayFile = componentDoc.DisplayFile.Replace(oldName, newName);
                            }
                        }
                    }
                }

                OnPropertyChanged("Name");
            }
        }

        public String Description
        {
            get
            {
                return _model.Description;
            }

            set
            {
                _model.Description = value;
            }
        }

        public System.Uri IconUri
        {
            get
            {
                return _model.IconUri;
            }
            set
            {
                _model.IconUri = value;
            }
        }

        public BitmapImage DetailPicture
        {
            get
            {
                // A new image is built on every read. OnLoad reads the whole picture during
                // EndInit, so the file is not held open afterwards. Any exception while loading,
                // for example a missing file, yields null instead.
                try
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = _model.DetailPictureUri;
                    image.EndInit();
                    return image;
                }
                catch
                {
                    return null;
                }
            }
        }

        public String WorkingDirectory
        {
            get
            {
                // When the saved directory is unset or no longer exists, the user's Personal
                // folder is written back into the setting so later reads return the same value.
                if (string.IsNullOrEmpty(Settings.Default.NewComponentWorkingDirectory) ||
                    !Directory.Exists(Settings.Default.NewComponentWorkingDirectory))
                {
                    Settings.Default.NewComponentWorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                return Settings.Default.NewComponentWorkingDirectory;
            }

            set
            {
                // A path that does not exist is ignored, but the change notification is still
                // raised so a bound control re-reads and shows the previous valid value.
                if (Directory.Exists(value))
                {
                    Settings.Default.NewComponentWorkingDirectory = value;
                    _model.WorkingDirectory = new DirectoryInfo(value);
                }

                OnPropertyChanged("WorkingDirectory");
            }
        }

        public String TemplateDirectory
        {
            get
            {
                return _model.TemplateDirectory.FullName;
            }

            set
            {
                _model.TemplateDirectory = new DirectoryInfo(value);
            }
        }

        public List<ComponentParameterViewModel> Parameters
        {
            get
            {
                return _parameters;
            }

        }


        public HandleMode HandleMode { get; set; }

        public ComponentDefinitionViewModel Definition { get; set; }

        public bool SiMode
        {
            get
            {
                return _siMode;
            }
            set
            {
                // Parameters are switched only on a real change; the default collection view is
                // then refreshed so the grid redraws their values in the new unit.
                if (_siMode != value)
                {
                    foreach (var parameter in this.Parameters)
                    {
                        parameter.SiMode = value;
                    }

                    _siMode = value;
                    OnPropertyChanged("Parameters");
                    CollectionViewSource.GetDefaultView(Parameters).Refresh();
                }

                // The model's units are replaced when it has no length unit or its imperial flag
                // equals the new value, meaning the unit disagrees with the requested mode: SiMode
                // true with an imperial length gives "mm". This part and the saved setting run
                // even when SiMode did not change.
                if (_model.Units.Length == null || _model.Units.Length.ImperialUnit == value)
                {
                    if (value)
                    {
                        _model.Units = new BaseUnits("mm", "°");
                    }
                    else
                    {
                        _model.Units = new BaseUnits("in", "°");
                    }
                }
                // Stored as the text "True" or "False", which the constructor compares against.
                Settings.Default.MelradexSiMode = value ? "True" : "False";
            }
        }

        public Visibility SheetMetalVisibility
        {
            get
            {
                // The sheet-metal controls are shown only for sheet-metal components.
                if (_model.IsSheetMetalComponent)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }


        public List<String> MelradexMaterials
        {
            get
            {
                return _model.MelradexMaterials;
            }
        }

        public List<String> MelradexBendingTools
        {
            get
            {
                return _model.MelradexBendingTools;
            }
        }

        public List<PhysicalValue> MelradexThicknesses
        {
            get
            {
                return _model.MelradexThicknesses;
            }
        }


        public String SelectedMelradexMaterial
        {
            set
            {
                // Null assignments are ignored. After a new material is set, the bending-tool view
                // is refreshed and its selection re-announced so bound controls re-read both.
                if (value != null)
                {
                    _model.SelectedMelradexMaterial = value;
                    OnPropertyChanged("SelectedMelradexMaterial");
                    CollectionViewSource.GetDefaultView(this.MelradexBendingTools).Refresh();
                    OnPropertyChanged("SelectedMelradexBendingTool");
                }
            }
            get { return _model.SelectedMelradexMaterial; }
        }

        public String SelectedMelradexBendingTool
        {
            set
            {
                // Like the material setter: null is ignored, and a new tool refreshes the
                // thickness view and re-announces the thickness selection.
                if (value != null)
                {
                    _model.SelectedMelradexBendingTool = value;
                    OnPropertyChanged("SelectedMelradexBendingTool");
                    CollectionViewSource.GetDefaultView(this.MelradexThicknesses).Refresh();
                    OnPropertyChanged("SelectedMelradexThickness");
                }
            }
            get { return _model.SelectedMelradexBendingTool; }
        }

        public  PhysicalValue SelectedMelradexThickness
        {
            set
            {
                // Null is ignored, and no change notification is raised here.
                if (value != null)
                {
                    _model.SelectedMelradexThickness = value;
                }
            }
            get { return _model.SelectedMelradexThickness; }
        }

        public ComponentViewModel SelectedComponent
        {
            // Lets bindings that expect a selected component bind to this item itself.
            get { return this; }
        }

        #endregion

        #region Constructor

        public ComponentViewModel(Component model)
            : this(model, null)
        {
        }

        public ComponentViewModel(Component model, ComponentFolderViewModel parent)
            : base()
        {
            // Mode stays Undefined until a caller sets it; CheckInput runs its file checks only
            // for Create.
            this.HandleMode = HandleMode.Undefined;
            _model = model;
            _parent = parent;
            // Pushes the resolved working directory, which the getter guarantees from the
            // settings, into the model before anything else reads it.
            _model.WorkingDirectory = new DirectoryInfo(this.WorkingDirectory);

            List<ComponentDocViewModel> componentDocs = new List<ComponentDocViewModel>();
            foreach (ComponentDoc componentDoc in _model.Components)
            {
                // Reference comparison: only the exact RootComponent object becomes
                // _rootComponentDoc.
                if (componentDoc == model.RootComponent)
                {
                    _rootComponentDoc = new ComponentDocViewModel(componentDoc);
                    componentDocs.Add(_rootComponentDoc);
                }
                else
                {
                    componentDocs.Add(new ComponentDocViewModel(componentDoc));
                }
            }

            _componentDocs = new ReadOnlyCollection<ComponentDocViewModel>(componentDocs);

            _parameters = new List<ComponentParameterViewModel>();

            foreach (ComponentParameter parameter in _model.Parameters)
            {
                _parameters.Add(new ComponentParameterViewModel(parameter));
            }

            this.Definition = new ComponentDefinitionViewModel(_model.Definition);

            // Because _siMode starts false, setting true here also switches every parameter, while
            // setting false only adjusts the units and saves the setting. A model with a length
            // unit follows that unit; otherwise the saved mode is used.
            if (_model.Units.Length != null)
            {
                this.SiMode = !_model.Units.Length.ImperialUnit;
            }
            else
            {
                this.SiMode = Settings.Default.MelradexSiMode.Equals("True");
            }
        }

        #endregion

        #region ITreeViewItem implement

        public ReadOnlyCollection<ITreeViewItemView> Children
        {
            get
            {
                // A component is a leaf in the tree, so each read returns a new empty collection.
                return new ReadOnlyCollection<ITreeViewItemView>(new List<ITreeViewItemView>());
            }
        } 

        public bool IsExpanded
        {
            get
            {
                // Never expanded; assignments are ignored.
                return false;
            }

            set
            {
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Events fire only on a real change and with null arguments. OnSelectedEvent is
                // raised only on selection, and only when OnSelectionChangedEvent also has a
                // subscriber.
                bool wasSelected = _isSelected;
                _isSelected = value;
                if (value != wasSelected)
                {
                    if (OnSelectionChangedEvent != null)
                    {
                        OnSelectionChangedEvent(this, null);

                        if (value == true)
                        {
                            if (OnSelectedEvent != null)
                            {
                                OnSelectedEvent(this, null);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Commands

        public ICommand ChooseWorkingDirectoryCommand
        {
            get
            {
                // Created on first use and cached, so bindings always get the same command.
                return
                    this._chooseWorkingDirectoryCommand ?? (this._chooseWorkingDirectoryCommand = new RelayCommand(param => this.ChooseWorkingDirectory()));
            }
        }

        private void ChooseWorkingDirectory()
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.Description = Resources.Message_61;
                // Starts the browser in the common application data folder when no working
                // directory is available.
                if (String.IsNullOrEmpty(WorkingDirectory))
                {
                    folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
                else
                {
                    folderBrowserDialog.SelectedPath = this.WorkingDirectory;
                }

                System.Windows.Forms.DialogResult dr = folderBrowserDialog.ShowDialog();
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    // Goes through the property setter, which ignores folders that do not exist.
                    this.WorkingDirectory = folderBrowserDialog.SelectedPath;
                    OnPropertyChanged("WorkingDirectory");
                }
            }
            catch (Exception ex)
            {
                // Any failure while browsing is shown to the user instead of propagating.
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand ComponentOkCommand
        {
            get
            {
                return
                    this._componentOkCommand ?? (this._componentOkCommand = new RelayCommand(param => this.ComponentOk()));
            }
        }

        private void ComponentOk()
        {
            try
            {
                string message;
                // CheckInput can return false with an empty message when it has already shown its
                // own message box or the user declined to overwrite; nothing more is shown then.
                if (CheckInput(out message))
                {
                    if (OkNotifyEvent != null)
                    {
                        OkNotifyEvent(this, new EventArgs<Component>(_model));
                    }
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    // The collected problems, each on its own line, are appended to a common
                    // prefix text.
                    MelradexMessageBox.Show(Resources.Message_62 + message);
                }
            }
            catch (Exception ex)
            {
                MelradexMessageBox.Show(ex.Message);
            }
        }

        public ICommand ComponentCancelCommand
        {
            get
            {
                return
                    _componentCancelCommand ?? (_componentCancelCommand = new RelayCommand(param => this.ComponentCancel()));
            }
        }

        private void ComponentCancel()
        {
            if (CancelNotifyEvent != null)
            {
                CancelNotifyEvent(this, null);
            }
        }

        private bool CheckInput(out String message)
        {
            message = "";
            // File checks run only when a component is being created; every mode still checks
            // parameters, name and directory below.
            if (HandleMode == HandleMode.Create)
            {
                Dictionary<String, ComponentDoc> dic = new Dictionary<String, ComponentDoc>();
                foreach (ComponentDoc componentDoc in _model.Components)
                {
                    // Duplicates are detected by file name without folder, using the dictionary's
                    // default case-sensitive comparison; the first duplicate stops the check.
                    if (dic.ContainsKey(componentDoc.File.Name))
                    {
                        MessageBox.Show(String.Format(Resources.Message_65, componentDoc.File.Name), Resources.Message_ComponentManager, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    dic.Add(componentDoc.File.Name, componentDoc);
                }

                try
                {
                    foreach (ComponentDoc componentDoc in _model.Components)
                    {
                        // For each file that already exists, its path is kept in message and the
                        // file is opened for writing and closed at once to test write access.
                        // OpenWrite does not truncate, so the content is kept. Any failure reports
                        // the last path tried.
                        if (File.Exists(componentDoc.File.FullName))
                        {
                            message = componentDoc.File.FullName;
                            File.OpenWrite(componentDoc.File.FullName).Close();
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(String.Format(Resources.Message_63, message), Resources.Message_ComponentManager, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                // A non-empty message here means at least one target file already exists. The
                // message is cleared and the user is asked about the working directory, with No as
                // the default answer.
                if (!string.IsNullOrEmpty(message))
                {
                    message = "";
                    if (MessageBox.Show(String.Format(Resources.Message_60, _model.WorkingDirectory.FullName), Resources.Message_ComponentManager, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }
            }

            // Parameters with a non-empty Error are listed by display name, each preceded by
            // "\n\r".
            foreach (ComponentParameterViewModel parameter in Parameters)
            {
                if (!String.IsNullOrEmpty(parameter.Error))
                {
                    message = message + "\n\r" + Resources.Message_Parameter + "\"" + parameter.DisplayName + "\"";
                }
            }

            // An empty model name is reported. A name that differs from the root file name is
            // reported too: with model name "Frame" and root file "Bracket.dat", Name reads
            // "Bracket".
            if (String.IsNullOrEmpty(_model.Name))
            {
                message = message + "\n\r" + Resources.Message_2;
            }
            else if (!_model.Name.Equals(this.Name))
            {
                message = message + "\n\r" + Resources.Message_64;
            }

            if (String.IsNullOrEmpty(_model.WorkingDirectory.FullName))
            {
                message = message + "\n\r" + Resources.Message_3;
            }

            // Passes only when no problem text was collected.
            if (String.IsNullOrEmpty(message))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
