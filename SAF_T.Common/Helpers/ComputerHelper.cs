/*
 * Reads the machine's product UUID by running "wmic csproduct get UUID" through a hidden cmd.exe
 * and capturing its standard output. The "UUID" header, spaces and line breaks are then removed so
 * only the identifier remains. Empty output, and any exception from starting or reading the
 * process, make the method return Guid.Empty in string form instead.
 */
using System;
using System.Diagnostics;

namespace SAF_T.Common.Helpers
{
    public class ComputerHelper
    {
        public static string GetComputerID()
        {
            try
            {
                var proc = new Process();
                var psCommand = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = "CMD.exe",
                    Arguments = "/B /C wmic csproduct get UUID"
                };
                proc.StartInfo = psCommand;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                // The process must exit before the output is read, so this call blocks until wmic
                // finishes.
                proc.WaitForExit();
                string result = proc.StandardOutput.ReadToEnd().Replace("UUID", "").Replace(" ", "")
                    .Replace("\r", "").Replace("\n", "");
                if (result == null)
                {
                    throw new Exception();
                }

                // Empty output is sent into the catch below, so callers get the Guid.Empty string
                // rather than "".
                if (result == string.Empty)
                {
                    throw new Exception();
                }

                return result;
            }
            catch (Exception)
            {
                Guid a = Guid.Empty;
                return a.ToString();
            }
        }
    }
}
