/*
 * Code-behind for the window that creates a new component. It sets a localised title and loads the
 * header picture from a resource bitmap. Return runs the OK command of the view model found on the
 * component control's inner grid, and Escape closes the window. F1 raises the Help routed command,
 * which is forwarded to helpHandler. Closing the window saves the application settings.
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
    /// Interaction logic for NewComponentWindow.xaml
    /// </summary>
    public partial class NewComponentWindow : Window
    {
        /// <summary>
        /// Assigned by the owner; while it is null, help does nothing.
        /// </summary>
        public EventHandler helpHandler = null;

        public NewComponentWindow()
        {
            InitializeComponent();

            Title = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager + " - " + Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_CmdCreate;

            if (this.IsInitialized)
            {
                System.IO.MemoryStream s = new System.IO.MemoryStream();
                // The GDI+ bitmap is encoded as JPEG to memory, then its bytes are copied into a
                // separate stream for the BitmapImage, so closing s later does not affect the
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
                // Unlike the other windows, the view model is read from outerGrid, not from the
                // control itself, and must be a ComponentViewModel. Nothing in this window assigns
                // it.
                if (componentControl.outerGrid.DataContext != null)
                    ((ComponentViewModel)componentControl.outerGrid.DataContext).ComponentOkCommand.Execute(null);
            }

            if (e.Key == Key.F1)
            {
                // A null target routes Help from the focused element; Handled keeps F1 from
                // further KeyUp processing.
                ApplicationCommands.Help.Execute(null, null);
                e.Handled = true;
            }
        }
                
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true; // always accessible
        }

        /// <summary>
        /// Forwards to the owner's help callback only when one is set.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (helpHandler != null)
                helpHandler(sender, e);
        }
    }
}
