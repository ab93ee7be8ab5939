using System.Windows;

namespace Clipboard_Manager
{
    public partial class App : Application
    {
    }
}
