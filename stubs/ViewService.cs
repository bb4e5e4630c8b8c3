// Replaces the maker's Axis.UI.Mvvm library, which is not in this repository: only the members
// that src calls.
using Microsoft.Win32;

namespace Axis.UI.Mvvm {
    public class OpenFileDialogSettings {
        public string Filter { get; set; }
        public bool RestoreDirectory { get; set; }
        public string InitialDirectory { get; set; }
        public string FileName { get; set; }
    }

    public class FolderBrowserDialogSettings {
        public string SelectedPath { get; set; }
        public string BrowserDescription { get; set; }
    }

    public interface IViewService {
        bool? ShowOpenFileDialog(object ownerViewModel, OpenFileDialogSettings settings);
        bool? ShowFolderBrowserDialog(object ownerViewModel, FolderBrowserDialogSettings settings);
    }

    /// <summary>   Shows WPF's own dialogs and writes the choice back into the settings. </summary>
    public class ViewService : IViewService {
        public bool? ShowOpenFileDialog(object ownerViewModel, OpenFileDialogSettings settings) {
            var dialog = new OpenFileDialog {
                Filter = settings.Filter,
                RestoreDirectory = settings.RestoreDirectory,
                InitialDirectory = settings.InitialDirectory,
                FileName = settings.FileName
            };
            var result = dialog.ShowDialog();
            if (result == true) {
                settings.FileName = dialog.FileName;
            }
            return result;
        }

        public bool? ShowFolderBrowserDialog(object ownerViewModel, FolderBrowserDialogSettings settings) {
            var dialog = new OpenFolderDialog {
                InitialDirectory = settings.SelectedPath,
                Title = settings.BrowserDescription
            };
            var result = dialog.ShowDialog();
            if (result == true) {
                settings.SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
