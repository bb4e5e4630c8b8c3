/*
 * Tests the file and folder browse view models against DialogViewService, an IViewService that
 * shows no dialog. It keeps the settings passed to each call and the path the dialog started from,
 * and writes the chosen path back only when built with a true result. Each test sets starting
 * properties, runs BrowseCommand and then checks what the dialog was opened with and the resulting
 * path. A confirmed dialog must replace the path, and a null or false result must leave it as it
 * was.
 */
using System.Collections.Generic;
using Axis.Controls.Browse;
using Axis.UI.Mvvm;
using Xunit;

namespace Axis.Controls.Tests {
    /// <summary>   Stands in for the dialogs: records the settings and answers with a set result. </summary>
    internal class DialogViewService : IViewService {
        /// <summary>
        /// Both dialog methods return this value, and only true writes chosen into the settings, so
        /// null and false leave the settings as the view model passed them.
        /// </summary>
        private readonly bool? result;
        private readonly string chosen;

        public DialogViewService(bool? result, string chosen) {
            this.result = result;
            this.chosen = chosen;
        }

        public OpenFileDialogSettings FileSettings { get; private set; }
        public FolderBrowserDialogSettings FolderSettings { get; private set; }
        /// <summary>   The InitialDirectory or SelectedPath that the dialog was opened with. </summary>
        public string StartPath { get; private set; }

        public bool? ShowOpenFileDialog(object ownerViewModel, OpenFileDialogSettings settings) {
            FileSettings = settings;
            StartPath = settings.InitialDirectory;
            if (result == true) {
                settings.FileName = chosen;
            }
            return result;
        }

        public bool? ShowFolderBrowserDialog(object ownerViewModel, FolderBrowserDialogSettings settings) {
            FolderSettings = settings;
            // Read before the write below, because SelectedPath carries both the start folder and
            // the answer; swapping the two steps would record the chosen folder instead.
            StartPath = settings.SelectedPath;
            if (result == true) {
                settings.SelectedPath = chosen;
            }
            return result;
        }
    }

    public class FileBrowserControlViewModelTests {
        [Fact]
        public void BrowseWithConfirmedDialogSetsFilePathAndFileName() {
            var viewService = new DialogViewService(true, "/data/b.txt");
            var viewModel = new FileBrowserControlViewModel(viewService) { Filter = "Text files|*.txt", FilePath = "/data/a.txt" };
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            viewModel.BrowseCommand.Execute(null);

            Assert.Equal("Text files|*.txt", viewService.FileSettings.Filter);
            // The full current FilePath is expected as InitialDirectory, not only its folder part.
            Assert.Equal("/data/a.txt", viewService.StartPath);
            Assert.Equal("/data/b.txt", viewModel.FilePath);
            // FileName is the last path segment, so "/data/b.txt" gives "b.txt".
            Assert.Equal("b.txt", viewModel.FileName);
            // Checks only that a FileName notification was raised, not how many or in what order.
            Assert.Contains("FileName", changed);
        }

        [Fact]
        public void BrowseWithUnansweredDialogKeepsFilePath() {
            var viewModel = new FileBrowserControlViewModel(new DialogViewService(null, "/data/b.txt")) { FilePath = "/data/a.txt" };

            viewModel.BrowseCommand.Execute(null);

            Assert.Equal("/data/a.txt", viewModel.FilePath);
            Assert.Equal("a.txt", viewModel.FileName);
        }
    }

    public class FolderBrowserControlViewModelTests {
        [Fact]
        public void BrowseWithConfirmedDialogSetsPath() {
            var viewService = new DialogViewService(true, "/data/new");
            var viewModel = new FolderBrowserControlViewModel(viewService) { Path = "/data/old", BrowserDescription = "Pick a folder" };

            viewModel.BrowseCommand.Execute(null);

            Assert.Equal("/data/old", viewService.StartPath);
            Assert.Equal("Pick a folder", viewService.FolderSettings.BrowserDescription);
            Assert.Equal("/data/new", viewModel.Path);
        }

        [Fact]
        public void BrowseWithCancelledDialogKeepsPath() {
            var viewModel = new FolderBrowserControlViewModel(new DialogViewService(false, "/data/new")) { Path = "/data/old" };

            viewModel.BrowseCommand.Execute(null);

            Assert.Equal("/data/old", viewModel.Path);
        }
    }
}
