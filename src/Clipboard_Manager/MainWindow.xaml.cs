/*
 * Lets the user pick a folder, lists its .txt files, shows the chosen file's lines and copies a
 * picked line, or every line, to the clipboard. The folder path travels through FolderPathText:
 * its TextChanged handler stores folderPath and rebuilds the file list. Picking a file fills the
 * shared messages array, which RefreshMessages then shows, and picking a line copies from that
 * list or from messages. Errors from listing or reading are caught and ignored.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using Ookii.Dialogs.Wpf;

namespace Clipboard_Manager
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set only from the TextChanged handler, so it stays null until the text box raises that
        /// event.
        /// </summary>
        public string folderPath;
        public IEnumerable<string> fileNames;
        public string[] messages;

        public MainWindow()
        {
            InitializeComponent();
            FolderPathText.Text = String.Empty;
            MultiCheckbox.IsChecked = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = OpenFolderDialog();
            if (String.IsNullOrEmpty(dialog.SelectedPath))
                return;
            // Setting the text raises TextChanged, which updates folderPath before RefreshFiles
            // reads it.
            FolderPathText.Text = dialog.SelectedPath;
            RefreshFiles();
        }

        /// <summary>
        /// Shows the picker modally and returns the dialog even when the user cancels; SelectedPath
        /// then stays empty.
        /// </summary>
        public VistaFolderBrowserDialog OpenFolderDialog()
        {
            var dialog = new VistaFolderBrowserDialog();
            dialog.ShowDialog();

            return dialog;
        }

        private void FolderPathText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            folderPath = FolderPathText.Text;
            RefreshFiles();
        }

        public void RefreshFiles()
        {
            try
            {
                fileNames = Directory.EnumerateFiles(folderPath);
                FilesListbox.Items.Clear();
                foreach (var item in fileNames)
                {
                    // The match is case-sensitive, so "notes.TXT" is left out.
                    if(item.EndsWith(".txt"))
                        FilesListbox.Items.Add(item);
                }
            }
            catch
            { }
        }

        public void RefreshMessages()
        {
            try
            {
                MessagesListbox.Items.Clear();
                // Before any file is chosen messages is null; the loop throws, the catch ignores
                // it, and the list stays cleared.
                foreach (var item in messages)
                {
                    MessagesListbox.Items.Add(item);
                }
            }
            catch
            { }
        }

        private void FilesListbox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Must run before RefreshMessages, which shows whatever this stores in messages.
            OpenFileContents(e.AddedItems);
            RefreshMessages();
        }

        public void OpenFileContents(IList addedItems)
        {
            try
            {
                // On deselection AddedItems is empty, so indexing throws; then, as for an unreadable
                // file, no lines are shown rather than the previous file's.
                messages = File.ReadAllLines(addedItems[0] as string);
            }
            catch
            {
                messages = Array.Empty<string>();
            }
        }

        private void MessagesListbox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ClipboardLogic(e);
        }

        public void ClipboardLogic(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // In multi mode selecting a line copies the whole file; a change that only removes the
            // selection, such as clearing the list, copies nothing.
            if (MultiCheckbox.IsChecked.Value && e.AddedItems.Count > 0)
                MultiCopy();
            else if (e.AddedItems.Count > 0)
                SingleCopy(e.AddedItems[0]);
        }

        public void SingleCopy(object message)
        {
            var singleMsg = message as string;
            // Blank lines are not copied, so the clipboard keeps its earlier content.
            if (!String.IsNullOrEmpty(singleMsg))
            {
                Clipboard.Clear();
                Clipboard.SetText(singleMsg);
            }
        }

        public void MultiCopy()
        {
            string allMessages = string.Empty;

            // With no lines the clipboard is left unchanged.
            if (messages.Length == 0) return;

            // Lines are joined with no trailing newline: ["a", "b"] becomes "a\r\nb" on Windows.
            for (int i = 0; i < messages.Length; i++)
            {
                allMessages += messages[i];
                if(i != messages.Length-1)
                    allMessages += Environment.NewLine;
            }

            Clipboard.Clear();
            Clipboard.SetText(allMessages);
        }
    }
}
