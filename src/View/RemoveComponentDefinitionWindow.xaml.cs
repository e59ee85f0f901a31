/*
 * Code-behind for the window that removes a component definition. It sets a localised title, loads
 * the header picture from a resource bitmap, and puts the definition control into remove mode.
 * Return runs the RemoveDefinitionCommand of the view model on the control's inner grid, and
 * Escape closes the window. F1 raises the Help routed command, which reaches helpHandler. Closing
 * the window saves the application settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using Melradex.Software.Shared.Tools.Localisation.Properties;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
    /// <summary>
    /// Interaction logic for RemoveComponentDefinitionWindow.xaml
    /// </summary>
    public partial class RemoveComponentDefinitionWindow : Window
    {
        /// <summary>
        /// Set by the owner; while it is null, help requests have no effect.
        /// </summary>
        public EventHandler helpHandler = null;

        public RemoveComponentDefinitionWindow()
        {
            InitializeComponent();

            Title = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager + " - " + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_CmdRemoveDefinition;

            if (this.IsInitialized)
            {
                System.IO.MemoryStream s = new System.IO.MemoryStream();
                // The resource bitmap is encoded as JPEG in memory, and a copy of those bytes
                // feeds the BitmapImage, so closing s afterwards does not affect the displayed
                // image.
                Melradex.Software.Shared.Tools.Localisation.Properties.Resources.header.Save(s, ImageFormat.Jpeg);

                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = new System.IO.MemoryStream(s.ToArray());
                bmp.EndInit();

                iHeader.BeginInit();
                iHeader.Source = bmp;
                iHeader.EndInit();
                
                s.Close();
            }

            // Remove mode is set after InitializeComponent, since the control only exists from
            // that point.
            componentDefinitionControl.HandleMode = HandleMode.Remove;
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
                // Return runs the remove only if a ComponentDefinitionViewModel has been bound to
                // outerGrid; a view model of another type would make the cast throw.
                if (componentDefinitionControl.outerGrid.DataContext != null)
                    ((ComponentDefinitionViewModel)componentDefinitionControl.outerGrid.DataContext).RemoveDefinitionCommand.Execute(null);
            }

            if (e.Key == Key.F1)
            {
                // Help is raised with a null target, so it routes from the focused element.
                // Marking the key handled keeps F1 from being processed again.
                ApplicationCommands.Help.Execute(null, null);
                e.Handled = true;
            }
        }
        
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true; // always accessible
        }

        /// <summary>
        /// Invokes the owner's help callback with the routed command's sender and arguments.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (helpHandler != null)
                helpHandler(sender, e);
        }
    }
}
