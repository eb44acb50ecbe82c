/*
 * Names the three states of a single file download and pairs a file name with its state, as
 * TruckFtpClient records them.
 */
namespace Truck.Unity
{
    public enum FileDownloadStatus
    {
        Downloading,
        Completed,
        Failed
    }

    /// <summary>
    /// Ftp文件下载状态
    /// </summary>
    public class FtpFileStatus
    {
        public string FileName { get; set; }

        public FileDownloadStatus eStatus { get; set; }
    }
}
