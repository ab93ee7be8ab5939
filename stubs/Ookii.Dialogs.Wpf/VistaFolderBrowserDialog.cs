// Stand-in for the Ookii.Dialogs.Wpf package, which this build can't get: only the members that
// MainWindow calls, handing on to WPF's own Microsoft.Win32.OpenFolderDialog.
namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; } = "";

        public bool? ShowDialog()
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog();
            var result = dialog.ShowDialog();
            if (result == true)
                SelectedPath = dialog.FolderName;
            return result;
        }
    }
}
