using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Renrilio.Garredex.Ucf.Client.LaunchClickonce.Tests
{
    public class LaunchApplicationTests
    {
        // Starts the built program, with the stand-in for mscorwks.dll beside it, as a child process
        // whose environment holds only the given ones of the five variables.
        private static Process Launch(params string[] variables)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "LaunchApplication.dll"));
            foreach (string name in new[] { "ucf.applicationfullname", "version", "ucf.home", "ucf.app", "ucf.apphostname" })
            {
                startInfo.Environment.Remove(name);
            }
            for (int i = 0; i < variables.Length; i += 2)
            {
                startInfo.Environment[variables[i]] = variables[i + 1];
            }
            return Process.Start(startInfo);
        }

        [Fact]
        public void LaunchesTheApplicationWithItsFourActivationEntries()
        {
            using Process process = Launch("ucf.applicationfullname", "Demo, Version=1.0.0.0", "version", "1.0", "ucf.home", "/opt/ucf", "ucf.apphostname", "host");
            process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            Assert.Equal("Demo, Version=1.0.0.0\nversion=1.0\nucf.home=/opt/ucf\nucf.app=\nucf.appHostName=host\n", output);
            Assert.Equal(0, process.ExitCode);
        }

        [Fact]
        public void RefusedLaunchWithoutFullNameFailsTheProcess()
        {
            using Process process = Launch("version", "1.0");
            process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            Assert.Equal("", output);
            Assert.NotEqual(0, process.ExitCode);
        }
    }
}
