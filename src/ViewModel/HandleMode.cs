namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// What a dialog does with the item it shows.
    /// </summary>
    public enum HandleMode
    {
        Undefined,
        Create,
        Edit,
        Remove
    }
}
