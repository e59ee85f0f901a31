using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
    /// <summary>
    /// Interaction logic for CultureSelectionWindow.xaml
    /// </summary>
    public partial class CultureSelectionWindow 
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="CultureSelectionWindow"/>-Klasse.
        /// </summary>
        public CultureSelectionWindow()
        {
            InitializeComponent();
            Title = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager;

            // create a list with all possible system cultures present
            List<CultureInfo> all = new List<CultureInfo>(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
            // Ordinal comparison of DisplayName orders by character code, not by the current
            // culture's alphabet, so accented names may sort after plain ones.
            all.Sort(CompareCulturesByDisplayName);

            lstCultures.ItemsSource = all;
        }

        /// <summary>
        /// Nulls sort before any culture; two nulls compare equal.
        /// </summary>
        private static int CompareCulturesByDisplayName(CultureInfo x, CultureInfo y) {
            if (x == null)
            {
                return (y == null) ? 0 : -1;
            }
            if (y == null)
            {
                return 1;
            }
            return string.CompareOrdinal(x.DisplayName, y.DisplayName);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window; WPF allows this only when the window was
            // shown with ShowDialog.
            DialogResult = true;
        }


        /// <summary>
        /// Gets the selected culture.
        /// </summary>
        /// <returns>the culture. Maybe null</returns>
        public CultureInfo GetSelectedCulture()
        {
            // Null when no row is selected.
            return lstCultures.SelectedItem as CultureInfo;
        }
    }
}
