/*
 * Downloads every file of one FTP folder into a local folder, on the calling thread, and records
 * each file's state under the caller's key in a shared map. It lists the folder first. If listing
 * fails, it logs the error, records one Failed entry named after the folder URI and downloads
 * nothing. Otherwise it creates the local folder and fetches the files one at a time, each
 * recorded as Downloading and then Completed or Failed. A failed file is logged, and the remaining
 * files are still fetched.
 */
using Lib.AppLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Truck.Model.Configuration;

namespace Truck.Unity
{
    public class TruckFtpClient
    {
        public static TruckFtpClient Instance = new TruckFtpClient();

        /// <summary>
        /// 下载记录：Ftp文件夹路径 -> 各文件的下载状态
        /// </summary>
        public ConcurrentDictionary<string, SyncListTruck<FtpFileStatus>> DownloadStates = new ConcurrentDictionary<string, SyncListTruck<FtpFileStatus>>();

        /// <summary>
        /// 同步下载Ftp文件夹中的所有文件到本地文件夹
        /// </summary>
        public void FtpDownloadFolder(string localFolder, Uri folderUri, string login, string password, string key)
        {
            // GetOrAdd reuses the list already stored for a key, so repeated calls add new entries
            // after the old ones instead of replacing them. DownloadTests clears the map between
            // tests.
            var states = DownloadStates.GetOrAdd(key, item => new SyncListTruck<FtpFileStatus>());
            var credential = new NetworkCredential(login, password);
            var fileNames = new List<string>();
            try
            {
                using (var response = CreateRequest(folderUri, WebRequestMethods.Ftp.ListDirectory, credential).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                            fileNames.Add(Path.GetFileName(line));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(LogUnity.LogFile, "[TruckFtpClient]list ftp folder failed:" + folderUri, ex);
                // The folder URI stands in the FileName field so that callers can see the listing
                // itself failed.
                states.Add(new FtpFileStatus { FileName = folderUri.ToString(), eStatus = FileDownloadStatus.Failed });
                return;
            }
            // Does nothing if the folder already exists.
            Directory.CreateDirectory(localFolder);
            foreach (var fileName in fileNames)
            {
                var status = new FtpFileStatus { FileName = fileName, eStatus = FileDownloadStatus.Downloading };
                states.Add(status);
                try
                {
                    using (var response = CreateRequest(new Uri(folderUri, fileName), WebRequestMethods.Ftp.DownloadFile, credential).GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var file = File.Create(Path.Combine(localFolder, fileName)))
                    {
                        stream.CopyTo(file);
                    }
                    // Set only after the whole stream has been copied, so a break partway through
                    // leaves the entry Failed.
                    status.eStatus = FileDownloadStatus.Completed;
                }
                catch (Exception ex)
                {
                    status.eStatus = FileDownloadStatus.Failed;
                    Logger.Error(LogUnity.LogFile, "[TruckFtpClient]download ftp file failed:" + fileName, ex);
                }
            }
        }

        private static FtpWebRequest CreateRequest(Uri uri, string method, NetworkCredential credential)
        {
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = credential;
            return request;
        }
    }
}
