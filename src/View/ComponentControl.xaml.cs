/*
 * Code-behind for the component editing control. Keyboard shortcuts move focus between fields and
 * the OK and Cancel buttons. Invalid working-directory and thickness input is reverted from the
 * bound view model. Edit mode locks the identity fields, and the unit radio buttons stay in step
 * with the view model's SiMode flag. The DataContext may be a ComponentViewModel or a
 * ComponentTreeViewModel, and each handler checks which one it has before acting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.IO;
namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
  /// <summary>
  /// Interaction logic for ComponentControl.xaml
  /// </summary>
  public partial class ComponentControl : UserControl
  {
    public ComponentControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Return commits the name text to its bound source at once, rather than waiting for the
    /// binding's normal update; other keys are ignored.
    /// </summary>
    void tbName_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        UIElement elt = e.Source as UIElement;
        if (elt == null)
        { return; }
        // Push the current text to the bound source.
        BindingExpression binding_expression = BindingOperations.GetBindingExpression(elt, TextBox.TextProperty);
        if (binding_expression != null)
          binding_expression.UpdateSource();
      }
    }

    /// <summary>
    /// A path that does not exist on disk is replaced by the selected component's stored working
    /// directory, for either supported view model type.
    /// </summary>
    private void tbWorkingDirectory_LostFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      if (DataContext is ViewModel.ComponentTreeViewModel)
      {
        if (!Directory.Exists((sender as TextBox).Text))
        {
          (sender as TextBox).Text = (DataContext as ViewModel.ComponentTreeViewModel).SelectedComponent.WorkingDirectory;
        }
      }
      if (DataContext is ViewModel.ComponentViewModel)
      {
        if (!Directory.Exists((sender as TextBox).Text))
        {
          (sender as TextBox).Text = (DataContext as ViewModel.ComponentViewModel).SelectedComponent.WorkingDirectory;
        }
      }
    }

    /// <summary>
    /// Escape sends focus to Cancel and Return sends it to OK, but only from the listed element
    /// kinds; marking the event handled stops it from bubbling further.
    /// </summary>
    private void control_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is ListViewItem)
        {
          Keyboard.Focus(btnCancel);
          e.Handled = true;
        }
      }
      if (e.Key == Key.Return)
      {
        if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is ListViewItem || Keyboard.FocusedElement is ListView || Keyboard.FocusedElement is Button)
        {
          Keyboard.Focus(btnOk);
          e.Handled = true;
        } 
      }
    }

    /// <summary>
    /// In Edit mode the name, working directory, component list and browse button are disabled; any
    /// other mode enables them. The two radio buttons are then set from SiMode, so exactly one of
    /// them is checked.
    /// </summary>
    private void outerGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if(outerGrid.DataContext is ViewModel.ComponentViewModel)
      {
        if((outerGrid.DataContext as ViewModel.ComponentViewModel).HandleMode == Ui.Wpf.ViewModel.HandleMode.Edit)
        {                    
          tbName.IsEnabled = false;
          tbWorkingDirectory.IsEnabled = false;
          lstComponents.IsEnabled = false;
          btWorkingDirectory.IsEnabled = false;
        }
        else
        {
          tbName.IsEnabled = true;
          tbWorkingDirectory.IsEnabled = true;
          lstComponents.IsEnabled = true;
          btWorkingDirectory.IsEnabled = true;
        }
        rbImperialUnits.IsChecked = !(outerGrid.DataContext as ViewModel.ComponentViewModel).SiMode;
        rbMetricUnits.IsChecked = (outerGrid.DataContext as ViewModel.ComponentViewModel).SiMode;
      }      
    }

    /// <summary>
    /// The typed text is parsed into a PhysicalValue and matched against the existing items by
    /// their string form. A match is selected; the loop does not stop, so with duplicates the last
    /// match wins. A value with no match is added to the view model's thickness list, the list is
    /// re-sorted, and its default view is refreshed so the combo box shows the new order. If
    /// parsing throws, the view model's current thickness is selected again.
    /// </summary>
    private void cbThickness_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      if (e.OldFocus is TextBox)
      {
        TextBox tb = e.OldFocus as TextBox;
        try
        {
          PhysicalValue value = new PhysicalValue(tb.Text);
          bool found = false;
          foreach (PhysicalValue item in cbThickness.Items)
          {
            if (item.ToString().Equals(value.ToString()))
            {
              cbThickness.SelectedItem = item;
              found = true;
            }
          }
          if (!found && outerGrid.DataContext is ViewModel.ComponentViewModel)
          {
            (outerGrid.DataContext as ViewModel.ComponentViewModel).MelradexThicknesses.Add(value);
            (outerGrid.DataContext as ViewModel.ComponentViewModel).MelradexThicknesses.Sort(PhysicalValue.ComparePhysicalValue);            
            cbThickness.SelectedItem = value;
            CollectionViewSource.GetDefaultView((outerGrid.DataContext as ViewModel.ComponentViewModel).MelradexThicknesses).Refresh();
          }
        }
        catch (Exception)
        {
          if (outerGrid.DataContext is ViewModel.ComponentViewModel)
          {
            cbThickness.SelectedItem = (outerGrid.DataContext as ViewModel.ComponentViewModel).SelectedMelradexThickness;
          }
        }
      }
    }

    /// <summary>
    /// Both unit radio buttons share this handler: the sender decides whether SiMode becomes true
    /// (metric) or false (imperial).
    /// </summary>
    private void rbMetricUnits_Click(object sender, RoutedEventArgs e)
    {
      if (sender == rbMetricUnits && outerGrid.DataContext != null && outerGrid.DataContext is ViewModel.ComponentViewModel)
      {        
        (outerGrid.DataContext as ViewModel.ComponentViewModel).SiMode = true;
      }
      if (sender == rbImperialUnits && outerGrid.DataContext != null && outerGrid.DataContext is ViewModel.ComponentViewModel)
      {
        (outerGrid.DataContext as ViewModel.ComponentViewModel).SiMode = false;
      }
    }
  }
}
