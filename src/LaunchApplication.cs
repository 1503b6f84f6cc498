/*
 * Starts a ClickOnce application through the CorLaunchApplication export, using settings taken
 * from the process environment. Main reads the environment and hands five values to
 * StartClickOnceApp. StartClickOnceApp turns four of them into "name=value" activation strings and
 * passes the application full name separately, with no manifest paths.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Renrilio.Garredex.Ucf.Client.LaunchClickonce
{
    class LaunchApplication
    {
        private const string ApphostnameString = "ucf.appHostName";
        private const string VersionString = "version";
        private const string HomeString = "ucf.home";
        private const string AppString = "ucf.app";
        private const string ApplicationFullNameString = "ucf.applicationfullname";

        /// <summary>
        /// PreserveSig keeps the HRESULT as the int return value, so the caller checks it itself.
        /// </summary>
        [DllImport("mscorwks.dll", EntryPoint = "CorLaunchApplication", ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = true)]
        internal static extern int CorLaunchApplication(uint hostType, string applicationFullName, int manifestPathsCount,
                                              string[] manifestPaths, int activationDataCount, string[] activationData,
                                              ProcessInformation processInformation);

        static void Main(string[] args)
        {
            IDictionary environmentVariables = System.Environment.GetEnvironmentVariables();

            // Each key is the lowercased constant, so "ucf.appHostName" is looked up as
            // "ucf.apphostname". A missing variable yields null.
            StartClickOnceApp(environmentVariables[ApplicationFullNameString.ToLower()] as string, environmentVariables[VersionString.ToLower()] as string, environmentVariables[HomeString.ToLower()] as string, environmentVariables[AppString.ToLower()] as string, environmentVariables[ApphostnameString.ToLower()] as string);
        }
        public static int StartClickOnceApp(string applicationFullName, string version, string ucfHome, string ucfApp, string appHostName)
        {
            ProcessInformation processInformation = new ProcessInformation();

            // A null value concatenates as empty, so a missing version becomes "version=". The
            // activation count passed below comes from this array's length.
            string[] activationArray = new[]
                                           {
                "version=" + version,
                                               "ucf.home=" + ucfHome,
                                               "ucf.app=" + ucfApp,
                                               "ucf.appHostName=" + appHostName
                                           };

            // A failing HRESULT is raised as an exception, so the returned value is never a failure code.
            int hr = CorLaunchApplication(2, applicationFullName, 0, null, activationArray.Length, activationArray,
                                              processInformation);
            Marshal.ThrowExceptionForHR(hr);
            return hr;
        }

        /// <summary>
        /// Sequential layout keeps the field order HProcess, HThread, DwProcessId, DwThreadId when
        /// the object is marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ProcessInformation
        {
            public IntPtr HProcess = IntPtr.Zero;
            public IntPtr HThread = IntPtr.Zero;
            /// <summary>
            /// Until set, the process and thread ids stay -1 and the handles stay zero.
            /// </summary>
            public int DwProcessId = -1;
            public int DwThreadId = -1;

            public override string ToString()
            {
                return string.Format("Process Information - HProcess: {0}, HThread: {1}, DwProcessId: {2}, DwThreadId: {3} ", HProcess, HThread, DwProcessId, DwThreadId);
            }
        }
    }
}
