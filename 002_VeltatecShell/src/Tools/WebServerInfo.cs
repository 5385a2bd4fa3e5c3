using System.Linq;
using System.Management;

namespace Veltatec.Shell.Tools
{
    public static class WebServerInfo
    {
        /// <summary>
        /// The worker process searcher.
        /// </summary>
        private static readonly ManagementObjectSearcher workerProcessSearcher =
            new ManagementObjectSearcher(@"root\WebAdministration",
                                         "SELECT * FROM WorkerProcess");

        /// <summary>
        /// Checks whether there are failed requests.
        /// </summary>
        public static bool HasFailedRequests
        {
            get
            {
                try
                {
                    // The number of failed (10 seconds or more running) requests.
                    int failedRequests = 0;
                    bool appPoolRunning = false;
                    // Iterate through all worker processes.
                    foreach (ManagementObject worker in workerProcessSearcher.Get().Cast<ManagementObject>())
                    {
                        // Any worker process counts as a running pool; no processes at all reports
                        // failure.
                        appPoolRunning = true;
                        // For every process get executing requests.
                        var outParams = worker.InvokeMethod(
                            "GetExecutingRequests",
                            null,
                            null);

                        if (outParams != null && outParams["OutputElement"] != null)
                        {
                            // Iterate through all executing requests.
                            foreach (ManagementBaseObject outParam in (ManagementBaseObject[])outParams["OutputElement"])
                            {
                                // Check whether request is running for 10 seconds or more.
                                if ((uint)outParam["TimeElapsed"] >= 10000)
                                {
                                    failedRequests++;
                                }
                            }
                        }
                    }
                    // True means unhealthy: no worker process, or three or more requests running
                    // 10 seconds or more across all workers.
                    if (appPoolRunning == false || failedRequests > 2) return true;
                    return false;
                }
                catch (ManagementException ex)
                {
                    // A missing namespace reports healthy, other WMI errors unhealthy; any other
                    // exception below also reports healthy.
                    if (ex.ErrorCode == ManagementStatus.InvalidNamespace)
                    {
                        // System don't have web administration tools installed.
                        return false;
                    }
                    else
                    {
                        // Some other management exception occurred.
                        return true;
                    }
                }
                catch
                {
                    // Unknown error.
                    return false;
                }
            }
        }
    }
}
