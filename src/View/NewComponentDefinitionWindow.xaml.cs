/*
 * Code-behind for the window that defines a new component definition. It sets a localised title,
 * loads the header picture from a resource bitmap, and puts the embedded definition control into
 * create mode. Return runs the bound view model's save command and Escape closes the window. F1
 * raises the Help routed command, and the command handler forwards it to helpHandler. Closing the
 * window saves the application settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Melradex.Software.Shared.Tools.Localisation.Properties;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
    /// <summary>
    /// Interaction logic for NewComponentDefinitionWindow.xaml
    /// </summary>
    public partial class NewComponentDefinitionWindow : Window
    {
        /// <summary>
        /// Set by the owner after construction; while it is null, help requests are ignored.
        /// </summary>
        public EventHandler helpHandler = null;

        public NewComponentDefinitionWindow()
        {
            InitializeComponent();

            Title = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager + " - " + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_CmdDefineDefinition;

            // The header image is loaded only once XAML initialisation has completed.
            if (this.IsInitialized)
            {
                // The System.Drawing resource bitmap is encoded as JPEG into memory so that a WPF
                // BitmapImage can decode it.
                System.IO.MemoryStream s = new System.IO.MemoryStream();
                Melradex.Software.Shared.Tools.Localisation.Properties.Resources.header.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);

                System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage();
                bmp.BeginInit();
                // BitmapImage gets its own stream over a copy of the bytes, so closing s below
                // leaves the image's source intact.
                bmp.StreamSource = new System.IO.MemoryStream(s.ToArray());
                bmp.EndInit();

                iHeader.BeginInit();
                iHeader.Source = bmp;
                iHeader.EndInit();

                s.Close();
            }

            defineComponentTemplateControl.HandleMode = HandleMode.Create;
        }

        /// <summary>
        /// Chains to the default constructor first, so the title, header and create mode are in
        /// place before the view model built from component.Definition is bound.
        /// </summary>
        public NewComponentDefinitionWindow(Component component)
            : this()
        {
            ComponentDefinitionViewModel viewModel = new ComponentDefinitionViewModel(component.Definition);
            defineComponentTemplateControl.DataContext = viewModel;	
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Properties.Settings.Default.Save();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();

            if (e.Key == Key.Return)
            {
                // Skips the save when no view model has been assigned; otherwise the cast expects
                // a ComponentDefinitionViewModel.
                if (defineComponentTemplateControl.DataContext != null)
                    ((ComponentDefinitionViewModel)defineComponentTemplateControl.DataContext).SaveDefinitionCommand.Execute(null);
            }

            if (e.Key == Key.F1)
            {
                // With a null target, the routed Help command starts from the element that has
                // keyboard focus. Marking the key handled stops other handlers from processing F1
                // again.
                ApplicationCommands.Help.Execute(null, null);
                e.Handled = true;
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true; // always accessible
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes the routed command's sender and arguments to the owner's handler unchanged.
            if (helpHandler != null)
                helpHandler(sender, e);
        }

    }
}
