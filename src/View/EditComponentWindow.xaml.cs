using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
    /// <summary>
    /// Interaction logic for EditComponentWindow.xaml
    /// </summary>
    public partial class EditComponentWindow : Window
    {
        /// <summary>
        /// A handler for notifying the content that the Help button has been pressed.
        /// </summary>
        public EventHandler helpHandler = null;

        #region Constructors
        /// <summary>
        /// Constructor function.
        /// </summary>
        public EditComponentWindow()
        {
            InitializeComponent();

            this.Title = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager + " - " + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_CmdEdit;
            if (this.IsInitialized)
            {
                // The header resource is a System.Drawing image, so it is re-encoded as JPEG bytes
                // for WPF to load.
                System.Drawing.Image image = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.header;
                MemoryStream memoryStrm = new MemoryStream();
                image.Save(memoryStrm, System.Drawing.Imaging.ImageFormat.Jpeg);

                BitmapImage bitImage = new BitmapImage();
                bitImage.BeginInit();
                // The bitmap reads from its own copy of the bytes, so closing memoryStrm below
                // does not take the image's source away.
                bitImage.StreamSource = new MemoryStream(memoryStrm.ToArray());
                bitImage.EndInit();
                this.iHeader.BeginInit();
                this.iHeader.Source = bitImage;
                this.iHeader.EndInit();
                memoryStrm.Close();
            }
        }

        /// <summary>
        /// Constructor function.
        /// </summary>
        public EditComponentWindow(Component component)
            : this()
        {
            // The view model goes on the control only. Without a component, the Return key does
            // nothing, because the DataContext check below fails.
            ComponentViewModel viewModel = new ComponentViewModel(component);
            editComponentControl.DataContext = viewModel;
        }
        #endregion

        #region EventHandler Callbacks
        /// <summary>
        /// Callback function from RoutedEventHandler for when the window is closed by the user.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Settings are saved on every close, including closing with Escape.
            Wpf.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Callback function from KeyEventHandler for when a keyboard button is pressed + released.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.Close();

            // The DataContext is cast to ComponentViewModel, so any other type there throws
            // InvalidCastException.
            if (e.Key == Key.Return && editComponentControl.outerGrid.DataContext != null)
                ((ComponentViewModel)editComponentControl.outerGrid.DataContext).ComponentOkCommand.Execute(null);

            if (e.Key == Key.F1)
            {
                // With a null target the command is routed from the element that has keyboard
                // focus, so it reaches the window's Help binding. Marking the key as handled stops
                // it from bubbling further.
                ApplicationCommands.Help.Execute(null, null);
                e.Handled = true;
            }
        }
        #endregion

        #region Help Command Callbacks (menu, context menu or linked to functionality)
        /// <summary>
        /// Callback function when the dialog is to be closed by executing the help command (and pressing the F1 button).
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always enabled, even when no helpHandler is set.
            e.CanExecute = true;
        }

        /// <summary>
        /// Callback function when the dialog is to be closed by executing the help command (and pressing the F1 button).
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a handler, Help does nothing.
            if (helpHandler != null)
                helpHandler.Invoke(sender, e);
        }
        #endregion
    }
}
