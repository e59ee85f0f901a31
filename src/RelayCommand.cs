using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
  /// <summary>
  /// Kapselt eine Aktion als Command
 /// </summary>
  public class RelayCommand : ICommand
  {    
    /// <summary>
    /// The execute delegate is required and null throws. A null canExecute means the command is
    /// always enabled.
    /// </summary>
    readonly Action<object> _execute;
    readonly Predicate<object> _canExecute;

    /// <summary>
    /// Konstruktor
    /// </summary>
    public RelayCommand(Action<object> execute)
      : this(execute, null)
    { }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public RelayCommand(Action<object> execute, Predicate<object> canExecute)
    {
      if (execute == null)
        throw new ArgumentNullException("execute");      

      _execute = execute;
      _canExecute = canExecute;
    }
 
    /// <summary>
    /// Rückgabewert ob die Aktion ausgeführt werden kann.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public bool CanExecute(object parameter)
    {
      return _canExecute == null ?   true:_canExecute(parameter) ;
    }

    /// <summary>
    /// Ausloesen
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      // Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute
      // on input changes and nothing raises this event directly.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    /// <summary>
    /// Aktion ausfuehren
    /// </summary>
    public void Execute(object parameter)
    {
      _execute(parameter);
    }
  }
}
