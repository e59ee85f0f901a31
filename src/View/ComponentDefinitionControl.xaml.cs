/*
 * A WPF user control that shows one component definition to create, edit or remove, and hands the
 * user's actions to a ComponentDefinitionViewModel, or to the selected definition of a
 * ComponentTreeViewModel. The HandleMode setter and outerGrid_DataContextChanged together keep the
 * view model's mode and the enabled and visible state of the inputs in step, in whichever order
 * the mode and the data context arrive. The icon is first played by a MediaElement. If that fails,
 * the control falls back to an Image loaded from a same-named still picture. When the view model
 * asks for a media file to be released, the control clears every element showing that URI and
 * passes the request on through its own event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;
using EventArgs = System.EventArgs;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
   /// <summary>
   /// Interaction logic for ComponentDefinitionControl.xaml
   /// </summary>
   public partial class ComponentDefinitionControl : UserControl
   {

      /// <summary>
      /// Kept here because no view model may be bound yet; outerGrid_DataContextChanged pushes this
      /// stored value into each newly bound view model.
      /// </summary>
      private HandleMode _handleMode;
      public HandleMode HandleMode
      {
         get { return _handleMode; }
         set
         {
            _handleMode = value;
            // With nothing bound, the mode is only stored and applied once a definition arrives.
            if (outerGrid.DataContext != null)
            {
               (outerGrid.DataContext as ComponentDefinitionViewModel).HandleMode = value;
            }

            // Name, template directory and destination are fixed once a definition exists, so they
            // are editable only in Create. In Edit, for example, these three are disabled while
            // title, description and the lists stay enabled.
            tbName.IsEnabled = HandleMode == HandleMode.Create;
            tbTemplateDirectory.IsEnabled = HandleMode == HandleMode.Create;
            btChooseDestination.IsEnabled = HandleMode == HandleMode.Create;
            // These inputs are enabled in Create and Edit; any other mode, such as Remove,
            // disables them.
            tbTitle.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            tbDescription.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            lstComponents.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            lstParameter.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            rbMetricUnits.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            rbImperialUnits.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            btAddParameter.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            btRemoveParameter.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            gbIcon.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            gpDetailPicture.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);
            cbCultures.IsEnabled = (HandleMode == HandleMode.Create || HandleMode == HandleMode.Edit);

            // Remove swaps Save for Remove and hides the click hints, because icon and picture may
            // not change there.
            if (HandleMode == HandleMode.Remove)
            {
               btnSave.Visibility = Visibility.Collapsed;
               btnSave.IsEnabled = false; 
               btnRemove.Visibility = Visibility.Visible;
               btnRemove.IsEnabled = true;
               tbClickIcon.Visibility = Visibility.Hidden;
               tbClickIcon.IsEnabled = false;
               tbClickDetailPicture.Visibility = Visibility.Hidden;
               tbClickDetailPicture.IsEnabled = false;
            }
            else
            {
               // Collapsed takes a button out of the layout, so the visible one takes its slot.
               // Hidden keeps the hints' space.
               btnSave.Visibility = Visibility.Visible;
               btnSave.IsEnabled = true;
               btnRemove.Visibility = Visibility.Collapsed;
               btnRemove.IsEnabled = false;
               tbClickIcon.Visibility = Visibility.Visible;
               tbClickIcon.IsEnabled = true;
               tbClickDetailPicture.Visibility = Visibility.Visible;
               tbClickDetailPicture.IsEnabled = true;
            }
         }
      }

      /// <summary>
      /// Raised again from CloseMediaSourceEventListener with the same URI, so the host can release
      /// the file as well.
      /// </summary>
      public event EventHandler<EventArgs<Uri>> CloseMediaSourceEvent;
      public ComponentDefinitionControl()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Attached to the icon group box. The data context may be a single definition or the tree,
      /// whose selected definition is used; with none selected, the click does nothing.
      /// </summary>
      private void meIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // Both checks run, but a data context matches at most one of them. The hint is hidden
         // only after the command has run.
         if (DataContext is ComponentDefinitionViewModel)
         {
            (DataContext as ComponentDefinitionViewModel).ChooseIconCommand.Execute(null);
            tbClickIcon.Visibility = Visibility.Hidden;
         }

         if (DataContext is ComponentTreeViewModel && (DataContext as ComponentTreeViewModel).SelectedComponentDefinition != null)
         {
            (DataContext as ComponentTreeViewModel).SelectedComponentDefinition.ChooseIconCommand.Execute(null);
            tbClickIcon.Visibility = Visibility.Hidden;
         }
      }

      /// <summary>
      /// Works the same way as the icon handler, but for the detail picture and its hint.
      /// </summary>
      private void imDetail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         if (DataContext is ComponentDefinitionViewModel)
         {
            (DataContext as ComponentDefinitionViewModel).ChooseDetailPictureCommand.Execute(null);
            tbClickDetailPicture.Visibility = Visibility.Hidden;
         }

         if (DataContext is ComponentTreeViewModel && (DataContext as ComponentTreeViewModel).SelectedComponentDefinition != null)
         {
            (DataContext as ComponentTreeViewModel).SelectedComponentDefinition.ChooseDetailPictureCommand.Execute(null);
            tbClickDetailPicture.Visibility = Visibility.Hidden;
         }

      }

      private void Control_KeyUp(object sender, KeyEventArgs e)
      {
         // Escape from a text box, list item or combo box moves focus to Cancel without running
         // it, and the key is marked handled.
         if (e.Key==Key.Escape)
         {
            if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is ListViewItem || Keyboard.FocusedElement is ComboBox)
            {
               Keyboard.Focus(btnCancel);
               e.Handled = true;
            }
         }
         if (e.Key == Key.Return)
         {

            // Return from an input moves focus to Save instead of saving. With focus anywhere
            // else, Return runs the save command directly.
            if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is ListViewItem ||
                Keyboard.FocusedElement is ListView || Keyboard.FocusedElement is Button || Keyboard.FocusedElement is ComboBox)
            {
               Keyboard.Focus(btnSave);
               e.Handled = true;
            }
            else
            {
               // In a tree window nothing may be selected yet, and then there is nothing to save.
               if (outerGrid.DataContext is ComponentDefinitionViewModel)
                  (outerGrid.DataContext as ComponentDefinitionViewModel).SaveDefinitionCommand.Execute(null);
               e.Handled = true;
            }
   
         }
      }

      /// <summary>
      /// Runs when the MediaElement cannot play the icon. The IsEnabled check makes the fallback
      /// run once per bound definition. The code looks beside the source for the same base name
      /// with png, jpg, gif and bmp, in that order, and shows the first one found in imIcon.
      /// Example: C:\icons\valve.avi checks C:\icons\valve.png first.
      /// </summary>
      private void meIcon_MediaFailed(object sender, ExceptionRoutedEventArgs e)
      {
         // Any exception, such as a bad path or an image that fails to load, is swallowed. The
         // icon may then stay hidden.
         try
         {
            var me = sender as MediaElement;
            var im = imIcon;


            if (me != null && me.IsEnabled)
            {
               me.IsEnabled = false;
               me.Visibility = Visibility.Hidden;

               // With no source there is no name to build from, so both elements stay hidden.
               if (me.Source == null)
                  return;

               if (im != null)
               {
                  im.Visibility = Visibility.Hidden;
                  string iconName = System.IO.Path.Combine(Path.GetDirectoryName(me.Source.LocalPath),
                                                            Path.GetFileNameWithoutExtension(me.Source.ToString()));

                  if (File.Exists(iconName + ".png"))
                  {
                     // The URI is made by replacing the extension text in the source string, so it
                     // points at the file that File.Exists just found.
                     im.Source = new BitmapImage(new Uri(me.Source.ToString().Replace(Path.GetExtension(me.Source.ToString()), ".png")));
                     im.Visibility = Visibility.Visible;
                  }
                  else if (File.Exists(iconName + ".jpg"))
                  {
                     im.Source = new BitmapImage(new Uri(me.Source.ToString().Replace(Path.GetExtension(me.Source.ToString()), ".jpg")));
                     im.Visibility = Visibility.Visible;
                  }
                  else if (File.Exists(iconName + ".gif"))
                  {
                     im.Source = new BitmapImage(new Uri(me.Source.ToString().Replace(Path.GetExtension(me.Source.ToString()), ".gif")));
                     im.Visibility = Visibility.Visible;
                  }
                  else if (File.Exists(iconName + ".bmp"))
                  {
                     im.Source = new BitmapImage(new Uri(me.Source.ToString().Replace(Path.GetExtension(me.Source.ToString()), ".bmp")));
                     im.Visibility = Visibility.Visible;
                  }

               }
            }

         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Each newly bound definition starts again with the media element shown and the image hidden
      /// until media fails.
      /// </summary>
      private void outerGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         imIcon.Visibility = Visibility.Hidden;
         imIcon.IsEnabled = false;
         meIcon.Visibility = Visibility.Visible;
         meIcon.IsEnabled = true;

         // The view model left behind stops reporting here, so one selected again is not listened
         // to twice.
         if (e.OldValue is ComponentDefinitionViewModel)
            (e.OldValue as ComponentDefinitionViewModel).CloseMediaSourceEvent -= CloseMediaSourceEventListener;

         // The stored mode is pushed in, and the view model's close requests are listened to from
         // here on.
         if (outerGrid.DataContext != null)
         {
            (outerGrid.DataContext as ComponentDefinitionViewModel).HandleMode = HandleMode;
            (outerGrid.DataContext as ComponentDefinitionViewModel).CloseMediaSourceEvent += CloseMediaSourceEventListener;
            // The radio buttons take their state from SiMode, because their Click handler only
            // writes it back.
            rbImperialUnits.IsChecked = !(outerGrid.DataContext as ComponentDefinitionViewModel).SiMode;
            rbMetricUnits.IsChecked = (outerGrid.DataContext as ComponentDefinitionViewModel).SiMode;
            // Context menus are not part of the visual tree, so they do not inherit the
            // DataContext and must be given it here.
            cmParameter.DataContext = outerGrid.DataContext;
            cmComponents.DataContext = outerGrid.DataContext;
            cmCultures.DataContext = outerGrid.DataContext;

         }
      }

      /// <summary>
      /// One handler for both radio buttons: metric sets SiMode to true and imperial sets it to
      /// false. Clicks are ignored when no definition view model is bound.
      /// </summary>
      private void rbMetricUnits_Click(object sender, RoutedEventArgs e)
      {
         if (sender == rbMetricUnits)
         {
            if (outerGrid.DataContext != null && outerGrid.DataContext is ComponentDefinitionViewModel)
            {
               (outerGrid.DataContext as ComponentDefinitionViewModel).SiMode = true;
            }
         }
         if (sender == rbImperialUnits)
         {
            if (outerGrid.DataContext != null && outerGrid.DataContext is ComponentDefinitionViewModel)
            {
               (outerGrid.DataContext as ComponentDefinitionViewModel).SiMode = false;
            }
         }
      }

      /// <summary>
      /// A path that is not an existing directory is replaced with the view model's
      /// TemplateDirectory when focus leaves the box. Exceptions, such as one from having no view
      /// model bound, are ignored.
      /// </summary>
      private void tbTemplateDirectory_LostFocus(object sender, RoutedEventArgs e)
      {
         try
         {
            if (!Directory.Exists((sender as TextBox).Text))
            {
               (sender as TextBox).Text = (DataContext as ComponentDefinitionViewModel).TemplateDirectory;
            }
         }
         catch (Exception)
         {
         }
      }

      private void CloseMediaSourceEventListener(object s, EventArgs<Uri> e)
      {

         // URIs are compared by their string form. Each of the detail picture, the icon media and
         // the icon image that shows the URI has its source cleared, which releases that file.
         if (iDetailPicture.Source != null && e.Object.ToString().Equals(iDetailPicture.Source.ToString()))
         {
            iDetailPicture.Source = null;
         }
         if (meIcon.Source != null && e.Object.ToString().Equals(meIcon.Source.ToString()))
         {
            meIcon.Source = null;
         }
         if (imIcon.Source != null && e.Object.ToString().Equals(imIcon.Source.ToString()))
         {
            imIcon.Source = null;
         }

         // With no subscribers the request stops here; otherwise it is passed on with the same
         // URI.
         if (CloseMediaSourceEvent != null)
            CloseMediaSourceEvent(this, new EventArgs<Uri>(e.Object));
      }
   }
}
