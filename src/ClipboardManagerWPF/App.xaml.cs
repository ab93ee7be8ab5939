using System.Windows;

namespace ClipboardManagerWPF;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
