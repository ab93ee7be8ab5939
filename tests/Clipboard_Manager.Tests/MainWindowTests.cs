/*
 * Drives the clipboard-manager window the way a user would, then checks its lists and the
 * clipboard. Each test runs on an STA thread through RunSta. Inside that, WithFolder builds a
 * throwaway temp folder that lasts for the window's lifetime. OpenA sets up the shared starting
 * state, with a.txt selected. The folder holds two .txt files plus a .log and a .txt.bak file,
 * which the listing is expected to leave out.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Xunit;

namespace Clipboard_Manager.Tests
{
    // One class, so the tests that use the clipboard never run in parallel.
    public class MainWindowTests
    {
        // WPF windows and the clipboard need an STA thread.
        private static void RunSta(Action body)
        {
            // An exception thrown on the worker thread would otherwise be lost, so it is stored
            // here and rethrown on the test thread after Join.
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // Rethrowing through ExceptionDispatchInfo keeps the original stack trace, so the
            // failing assertion is reported rather than this line.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static void WithFolder(Action<string> body)
        {
            // A GUID name gives each test its own folder, so leftovers from another run cannot
            // affect the listing.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllLines(Path.Combine(folder, "a.txt"), new[] { "first", "second", "third" });
                File.WriteAllText(Path.Combine(folder, "b.txt"), "other");
                // The test expects only a.txt and b.txt, so d.txt.bak checks that the match is on
                // the final extension rather than on a ".txt" substring.
                File.WriteAllText(Path.Combine(folder, "c.log"), "log");
                File.WriteAllText(Path.Combine(folder, "d.txt.bak"), "backup");
                body(folder);
            }
            finally
            {
                // This recursive delete runs in finally, so the folder is removed even when an
                // assertion throws.
                Directory.Delete(folder, true);
            }
        }

        // Types the folder and selects a.txt, as a user would.
        private static MainWindow OpenA(string folder)
        {
            var window = new MainWindow();
            ((TextBox)window.FindName("FolderPathText")).Text = folder;
            var files = (ListBox)window.FindName("FilesListbox");
            // Items are matched by suffix because they hold full paths. Single throws unless
            // exactly one entry ends with a.txt.
            files.SelectedItem = files.Items.Cast<string>().Single(f => f.EndsWith("a.txt"));
            return window;
        }

        [Fact]
        public void TypingAFolderListsItsTextFilesAndAMissingPathKeepsTheList()
        {
            RunSta(() => WithFolder(folder =>
            {
                var window = new MainWindow();
                var path = (TextBox)window.FindName("FolderPathText");
                var files = (ListBox)window.FindName("FilesListbox");

                path.Text = folder;
                var names = files.Items.Cast<string>().Select(Path.GetFileName).OrderBy(n => n);
                Assert.Equal(new[] { "a.txt", "b.txt" }, names);

                // A path that does not exist is expected to leave the previous two entries in
                // place rather than clearing them.
                path.Text = Path.Combine(folder, "missing");
                Assert.Equal(2, files.Items.Count);
            }));
        }

        [Fact]
        public void SelectingAFileShowsItsLinesAndAnUnreadableOneNone()
        {
            RunSta(() => WithFolder(folder =>
            {
                var window = OpenA(folder);
                var messages = (ListBox)window.FindName("MessagesListbox");
                Assert.Equal(new[] { "first", "second", "third" }, messages.Items.Cast<string>());

                var files = (ListBox)window.FindName("FilesListbox");
                // Opening b.txt with FileShare.None makes it unreadable while it is being
                // selected, so the line list is expected to end up empty.
                using (new FileStream(Path.Combine(folder, "b.txt"), FileMode.Open, FileAccess.Read, FileShare.None))
                    files.SelectedItem = files.Items.Cast<string>().Single(f => f.EndsWith("b.txt"));
                Assert.Empty(messages.Items);
            }));
        }

        [Fact]
        public void SelectingALineCopiesIt()
        {
            RunSta(() => WithFolder(folder =>
            {
                var messages = (ListBox)OpenA(folder).FindName("MessagesListbox");
                messages.SelectedIndex = 1;
                Assert.Equal("second", Clipboard.GetText());
            }));
        }

        [Fact]
        public void WithCopyAllTickedSelectingALineCopiesAllLines()
        {
            RunSta(() => WithFolder(folder =>
            {
                var window = OpenA(folder);
                ((CheckBox)window.FindName("MultiCheckbox")).IsChecked = true;
                ((ListBox)window.FindName("MessagesListbox")).SelectedIndex = 0;
                var nl = Environment.NewLine;
                // The lines are joined with Environment.NewLine and have no trailing newline.
                Assert.Equal("first" + nl + "second" + nl + "third", Clipboard.GetText());

                // Picking another file clears the lines, which copies nothing.
                var files = (ListBox)window.FindName("FilesListbox");
                files.SelectedItem = files.Items.Cast<string>().Single(f => f.EndsWith("b.txt"));
                Assert.Equal("first" + nl + "second" + nl + "third", Clipboard.GetText());
            }));
        }
    }
}
