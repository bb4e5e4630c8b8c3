/*
 * Pairs a XAML user control with a view model for choosing a folder. BrowseCommand opens a
 * folder-browser dialog through the view service, prefilled with the current Path and
 * BrowserDescription, and writes the selected folder back to Path only when the dialog returns
 * true.
 */
using System.Windows.Controls;
using Axis.UI.Mvvm;

namespace Axis.Controls.Browse {
    /// <summary>
    /// Interaction logic for FolderBrowserControl.xaml
    /// </summary>
    public partial class FolderBrowserControl : UserControl {
        #region constructor
        public FolderBrowserControl()
            : base() {
            InitializeComponent();
        }
        #endregion
    }

    public class FolderBrowserControlViewModel : ViewModelBase, IFolderBrowserControlViewModel {
        #region fields
        private readonly IViewService viewService;
        #endregion

        #region constructors
        /// <summary>
        /// Without an injected service, a new ViewService is used.
        /// </summary>
        public FolderBrowserControlViewModel()
            : this(new ViewService()) { }

        public FolderBrowserControlViewModel(IViewService viewService) {
            BrowseCommand = new RelayCommand(ExecuteBrowse);

            this.viewService = viewService;
        }
        #endregion

        #region IFolderBrowserControlViewModel members
        public string Path {
            get { return Property(() => Path); }
            set { Property(() => Path, value); }
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps callers from replacing it.
        /// </summary>
        public System.Windows.Input.ICommand BrowseCommand { get; private set; }

        /// <summary>   Gets or sets a message for displaying by the folder browser </summary>
        public string BrowserDescription { get; set; }
        #endregion

        #region private methods
        private void ExecuteBrowse(object parameter) {
            var settings = new FolderBrowserDialogSettings {
                SelectedPath = this.Path,
                BrowserDescription = this.BrowserDescription
            };
            // A null result counts as false, so Path is left unchanged.
            if (viewService.ShowFolderBrowserDialog(this, settings).GetValueOrDefault()) {
                Path = settings.SelectedPath;
            }
        }
        #endregion
    }
}
