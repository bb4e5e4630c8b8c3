/*
 * Pairs a XAML user control with a view model that lets the user pick a file through a view
 * service. BrowseCommand runs ExecuteBrowse, which seeds an open-file dialog with the current
 * Filter and FilePath and replaces FilePath with the chosen file only when the dialog returns
 * true. Setting FilePath also raises change notification for the derived FileName.
 */
using System.Windows.Controls;
using Axis.UI.Mvvm;

namespace Axis.Controls.Browse {
    /// <summary>
    /// Interaction logic for FileBrowserControl.xaml
    /// </summary>
    public partial class FileBrowserControl : UserControl {
        #region constructor
        public FileBrowserControl() : base() {
            InitializeComponent();
        }
        #endregion
    }

    public class FileBrowserControlViewModel : ViewModelBase, IFileBrowserControlViewModel {
        #region fields
        private readonly IViewService viewService;
        #endregion

        #region constructors
        /// <summary>
        /// Without an injected service, a new ViewService is used.
        /// </summary>
        public FileBrowserControlViewModel()
            : this(new ViewService()) { }

        public FileBrowserControlViewModel(IViewService viewService) {
            BrowseCommand = new RelayCommand(ExecuteBrowse);

            this.viewService = viewService;
        }
        #endregion

        #region IFileBrowserControlViewModel members
        public string Filter {
            get { return Property(() => Filter); }
            set { Property(() => Filter, value); }
        }

        public string FilePath {
            get { return Property(() => FilePath); }
            set {
                Property(() => FilePath, value);
                // FileName has no backing value of its own, so it must be re-announced here or
                // bound views keep showing the old name.
                OnPropertiesChanged(() => FileName);
            }
        }

        public string FileName {
            get {
                // A null or empty path yields an empty string instead of reaching GetFileName.
                if (!string.IsNullOrEmpty(FilePath)) {
                    return System.IO.Path.GetFileName(FilePath);
                }
                return string.Empty;
            }
        }
        #endregion

        #region ICommand properties
        public System.Windows.Input.ICommand BrowseCommand { get; private set; }
        #endregion

        #region private methods
        private void ExecuteBrowse(object o) {
            var settings = new OpenFileDialogSettings {
                Filter = Filter,
                RestoreDirectory = true,
                InitialDirectory = FilePath
            };

            // GetValueOrDefault turns a null result into false, so FilePath stays unchanged unless
            // the dialog returns true.
            if (viewService.ShowOpenFileDialog(this, settings).GetValueOrDefault()) {
                FilePath = settings.FileName;
            }
        }
        #endregion
    }
}
