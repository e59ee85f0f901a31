/*
 * Window for editing an existing component definition. The constructor sets a localised title,
 * loads the header image from a resource, and puts the definition control into Edit mode. It also
 * listens for requests to close media so the selection control can drop matching playback sources.
 * Keys map Escape to closing, Return to the view model's save command and F1 to Help, which
 * reaches helpHandler through the command binding handlers. Settings are saved whenever the window
 * closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
  /// <summary>
  /// Interaction logic for EditComponentDefinitionWindow.xaml
  /// </summary>
  public partial class EditComponentDefinitionWindow : Window
  {
    public EventHandler helpHandler;

    public EditComponentDefinitionWindow()
	  {
      // Required to initialize variables
      InitializeComponent();
      Title = Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager + " - " + Shared.Tools.Localisation.Properties.Resources.Message_CmdEditDefinition;
	    if (this.IsInitialized)
      {
        // The header resource is re-encoded as JPEG into memory. The bitmap reads from a separate
        // copy of those bytes, so closing this stream afterwards does not affect it.
        MemoryStream ms = new MemoryStream();
        Shared.Tools.Localisation.Properties.Resources.header.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg); 
        BitmapImage bi = new BitmapImage();
        bi.BeginInit(); 
        bi.StreamSource = new MemoryStream(ms.ToArray());
        bi.EndInit();
        iHeader.BeginInit();
        iHeader.Source = bi;
        iHeader.EndInit();
        ms.Close();
        
      }      
      componentDefinitionControl.HandleMode = ViewModel.HandleMode.Edit;
      componentDefinitionControl.CloseMediaSourceEvent += CloseMediaSourceEventListener;
    }

    /// <summary>
    /// Every active media element whose source has the same string form as the given URI is closed
    /// and has its source cleared.
    /// </summary>
    private void CloseMediaSourceEventListener(object s, EventArgs<Uri> e)
    {
      foreach (MediaElement me in componentSelectionControl.ActiveMediaElements)
      {
        if (me.Source != null && e.Object.ToString().Equals(me.Source.ToString()))
        {
          me.Close();
          me.Source = null;
        }
      }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      Properties.Settings.Default.Save();      
    }

    private void Window_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        Close();
      }
      // Return saves only when the control has a data context, and that context must be a
      // ComponentDefinitionViewModel for the cast to succeed.
      if (e.Key == Key.Return && componentDefinitionControl.outerGrid.DataContext != null)
      {
        ((ViewModel.ComponentDefinitionViewModel)componentDefinitionControl.outerGrid.DataContext).SaveDefinitionCommand.Execute(null);
      }
      if (e.Key == Key.F1)
      {
        // Befehl ausführen
        ApplicationCommands.Help.Execute(null, null);
        // Der Befehl wurde verarbeitet 
        e.Handled = true;
      }
    }

    /// <summary>
    /// Help is always allowed; whether anything happens depends on helpHandler being set.
    /// </summary>
    private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (helpHandler != null)
      {
        helpHandler(sender, e);
      }     
    }
  }
}
