/*
 * Shows a modal WPF message with the localised component manager caption, a single OK button and
 * an exclamation icon.
 */
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
	public class MelradexMessageBox
	{
		public static void Show (string message)
		{
			System.Windows.MessageBox.Show (message, Resources.Message_ComponentManager, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
		}
	}
}
