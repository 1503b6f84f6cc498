/*
 * Runs the built LaunchApplication program through dotnet as a child process with a controlled
 * environment, then checks its standard output and exit code. Launch clears the five activation
 * variables before setting the given name/value pairs, so each test sees only what it passes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Renrilio.Garredex.Ucf.Client.LaunchClickonce.Tests
{
    public class LaunchApplicationTests
    {
        // Starts the built program, with the stand-in for mscorwks.dll beside it, as a child process
        // whose environment holds only the given ones of the five variables; returns its output and exit code.
        private static (string Output, int ExitCode) Launch(params string[] variables)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "LaunchApplication.dll"));
            // Removing these first keeps values from the test runner's own environment out of the
            // child.
            foreach (string name in new[] { "ucf.applicationfullname", "version", "ucf.home", "ucf.app", "ucf.apphostname" })
            {
                startInfo.Environment.Remove(name);
            }
            // Arguments are read as name, value pairs; an odd count would index past the end.
            for (int i = 0; i < variables.Length; i += 2)
            {
                startInfo.Environment[variables[i]] = variables[i + 1];
            }
            using Process process = Process.Start(startInfo);
            // Draining stderr alongside stdout stops the child blocking on a full error pipe.
            process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (output, process.ExitCode);
        }

        [Fact]
        public void LaunchesTheApplicationWithItsFourActivationEntries()
        {
            (string output, int exitCode) = Launch("ucf.applicationfullname", "Demo, Version=1.0.0.0", "version", "1.0", "ucf.home", "/opt/ucf", "ucf.apphostname", "host");

            // ucf.app was left unset, so its line is expected with an empty value.
            Assert.Equal("Demo, Version=1.0.0.0\nversion=1.0\nucf.home=/opt/ucf\nucf.app=\nucf.appHostName=host\n", output);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void RefusedLaunchWithoutFullNameFailsTheProcess()
        {
            (string output, int exitCode) = Launch("version", "1.0");

            // Without the full name, the test expects an empty standard output.
            Assert.Equal("", output);
            Assert.NotEqual(0, exitCode);
        }
    }
}
