namespace Axis.Controls.Browse {
    public interface IFileBrowserControlViewModel {
        string Filter { get; set; }

        string FilePath { get; set; }

        /// <summary>   The file name part of FilePath. </summary>
        string FileName { get; }
    }
}
