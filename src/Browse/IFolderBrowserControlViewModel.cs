using System.Windows.Input;

namespace Axis.Controls.Browse {
    public interface IFolderBrowserControlViewModel {
        string Path { get; set; }

        ICommand BrowseCommand { get; }

        /// <summary>   Gets or sets a message for displaying by the folder browser </summary>
        string BrowserDescription { get; set; }
    }
}
