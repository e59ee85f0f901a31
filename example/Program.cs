/*
 * Runs one component-manager dialog, chosen by the single command-line argument, and prints what
 * it returns to the console. Main builds the handlers first. It then builds the chosen command
 * with IntPtr.Zero as owner. RunModal stores that command in _command before running it, so the OK
 * and cancel handlers, which fire while it runs, can dispose it. Exit codes are 0 after a dialog,
 * 1 when the edit case finds no component, and 2 for a missing or unknown argument.
 */
using System;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.Example
{
    /// <summary>
    /// Does a host's part for one dialog: builds its command without an owner window, runs it
    /// modally and prints what comes back. Windows only: WPF does not run under Mono.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Only RunModal sets this; the OK and cancel handlers dispose whatever command it holds
        /// when they fire.
        /// </summary>
        private static IDisposable _command;

        [STAThread]
        public static int Main(string[] args)
        {
            EventHandler cancel = (sender, e) => { Console.WriteLine("Cancelled."); _command.Dispose(); };
            EventHandler help = (sender, e) => Console.WriteLine("Help asked for.");
            EventHandler<EventArgs<ComponentDefinition>> definitionOk = (sender, e) =>
            {
                Console.WriteLine("Definition: " + e.Object.XmlFile.FullName);
                _command.Dispose();
            };
            EventHandler<EventArgs<Component>> componentOk = (sender, e) =>
            {
                Console.WriteLine("Component: " + e.Object.Name);
                foreach (ComponentDoc document in e.Object.Components)
                {
                    Console.WriteLine("  " + document.TemplateFile.FullName + " -> " + document.File.FullName);
                }
                foreach (ComponentParameter parameter in e.Object.Parameters)
                {
                    Console.WriteLine("  " + parameter.Id + " = " + parameter.Value);
                }
                _command.Dispose();
            };

            // No argument, or more than one, maps to "" and so falls through to the usage text.
            switch (args.Length == 1 ? args[0] : "")
            {
                case "define":
                    // A host saves the new definition itself.
                    RunModal(new CreateComponentDefinitionCommand((sender, e) =>
                    {
                        e.Object.SaveDefinition();
                        // SaveDefinition has already moved XmlFile into the template directory, so
                        // definitionOk prints the path it was saved to.
                        definitionOk(sender, e);
                    }, cancel, help, IntPtr.Zero, new ComponentDefinition()));
                    return 0;
                case "editdefinition":
                    RunModal(new EditComponentDefinitionCommand(definitionOk, cancel, help, IntPtr.Zero));
                    return 0;
                case "removedefinition":
                    RunModal(new RemoveComponentDefinitionCommand(definitionOk, cancel, help, IntPtr.Zero));
                    return 0;
                case "create":
                    RunModal(new CreateComponentCommand(componentOk, cancel, help, IntPtr.Zero));
                    return 0;
                case "insert":
                    RunModal(new InsertComponentCommand(componentOk, cancel, help, IntPtr.Zero, new BaseUnits("in", "°")));
                    return 0;
                case "edit":
                    // The folder is built without units, so the component takes its definition's
                    // own units; Config.Load creates the library folder where it is missing.
                    Component component = FirstComponent(new ComponentFolder(Config.Load().LibraryPath.FullName));
                    if (component == null)
                    {
                        Console.WriteLine("The library holds no component.");
                        return 1;
                    }
                    RunModal(new EditComponentCommand(componentOk, cancel, help, IntPtr.Zero, component));
                    return 0;
                default:
                    Console.WriteLine("usage: example define|editdefinition|removedefinition|create|insert|edit");
                    return 2;
            }
        }

        private static void RunModal<T>(MelradexUserInterfaceCommand<T> command)
        {
            _command = command;
            command.RunModal();
        }

        private static Component FirstComponent(ComponentFolder folder)
        {
            // A folder's definitions come before its subfolders, and both are sorted by name. This
            // is therefore a depth-first search that returns the first component found, or null
            // for a tree with no XML definition.
            foreach (Component component in folder.SubTemplates)
            {
                return component;
            }
            foreach (ComponentFolder subFolder in folder.SubFolders)
            {
                Component component = FirstComponent(subFolder);
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }
}
