/*
 * Points at one log file on disk and reads its whole text on demand. Name and Body are derived
 * from Path each time they are read, so nothing is cached between reads.
 */
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.IO;
using Veltatec.WebConsole.Controllers;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class LogFileViewModel
    {
        /// <summary>
        /// Fixed at construction; it is UTF-8 when the caller passes null.
        /// </summary>
        private readonly Encoding _fileEncoding;

        [Display(Name = nameof(Resources.Resources.VmLogFilePath), ResourceType = typeof(Resources.Resources))]
        public string Path { get; set; }

        [Display(Name = nameof(Resources.Resources.VmLogFileName), ResourceType = typeof(Resources.Resources))]
        public string Name => System.IO.Path.GetFileName(Path);

        public ArchiveController.LogType Log { get; set; }

        [Display(Name = nameof(Resources.Resources.VmLogFileBody), ResourceType = typeof(Resources.Resources))]
        public string Body
        {
            get
            {
                // A missing file yields an empty body instead of an exception.
                if (!File.Exists(Path)) return "";
                // FileShare.ReadWrite lets the file be opened even while another process still has
                // it open for writing, as happens with a live log.
                using (var stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var streamReader = new StreamReader(stream, _fileEncoding))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
            }
        }

        public LogFileViewModel(string path, ArchiveController.LogType log, Encoding encoding = null)
        {
            Path = path;
            Log = log;

            _fileEncoding = encoding ?? Encoding.UTF8;
        }
    }
}
