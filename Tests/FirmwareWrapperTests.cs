/*
 * Exercises the firmware wrapper through its reports and its console output. Each test gets a
 * fresh wrapper, a report list fed by FirmwareStateChanged, a random temp folder for update files
 * and a captured Console.Out; Dispose undoes all four. Failures are checked in two places: in the
 * printed text, and in the last (progress, text) report, where progress -1 marks an error and 100
 * a finished write. xUnit builds a new instance for every test, so reports and console text never
 * carry over from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FWDLLNet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// FWDLL.dll keeps its state for the whole process, so every call to it stays in this class,
    /// and only WritesTheFileAndTheTargetThenAnswers writes successfully.
    /// </summary>
    public class FirmwareWrapperTests : IDisposable
    {
        /// <summary>
        /// Two update files in different formats: the S-record text starts with an S0 line, which
        /// the part number tests read, while the Intel hex text has no such line.
        /// </summary>
        private const string SRecordFile = "S0060000504E312A\nS107000001020304EE\nS9030000FC\n";
        private const string IntelHexFile = ":0400000001020304F2\n:00000001FF\n";

        private readonly FirmwareWrapper m_firmware = new FirmwareWrapper();
        /// <summary>
        /// Only progress and text are kept; the handler drops the third event argument.
        /// </summary>
        private readonly List<(int Progress, string Text)> m_reports = new List<(int, string)>();
        private readonly StringWriter m_console = new StringWriter();
        /// <summary>
        /// Captured in the field initializer, before the constructor calls Console.SetOut, so
        /// Dispose can put back the writer the test runner had.
        /// </summary>
        private readonly TextWriter m_oldConsole = Console.Out;
        /// <summary>
        /// A random name under the temp path keeps each test's files apart, and Dispose deletes the
        /// folder recursively.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public FirmwareWrapperTests()
        {
            // Subscribed and registered as the main window does it.
            m_firmware.FirmwareStateChanged += (progress, text, length) => m_reports.Add((progress, text));
            m_firmware.RegisterCallback();
            Directory.CreateDirectory(m_folder);
            Console.SetOut(m_console);
        }

        public void Dispose()
        {
            Console.SetOut(m_oldConsole);
            // Close runs even after a test that already closed; OpensCanAndUartAndCloses shows
            // that a second Close still returns true.
            m_firmware.Close();
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Returns the full path inside the test folder, so the file is removed along with the
        /// folder in Dispose.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void OpensCanAndUartAndCloses()
        {
            // The reports show the mapping: speed index 2 with last argument 1 is reported as 500
            // kbit/s with extended ids, and index 0 with 0 as 125 kbit/s with no suffix.
            Assert.True(m_firmware.OpenCAN(0, 2, 1));
            Assert.Contains((0, "CAN channel 0 opened at 500 kbit/s (extended ids)"), m_reports);
            Assert.True(m_firmware.Close());
            Assert.True(m_firmware.OpenCAN(1, 0, 0));
            Assert.Contains((0, "CAN channel 1 opened at 125 kbit/s"), m_reports);
            Assert.True(m_firmware.Close());
            // Port 7 is reported as COM7, and the second argument 0 as 38400 baud.
            Assert.True(m_firmware.OpenUART(7, 0));
            Assert.Contains((0, "COM7 opened at 38400 baud"), m_reports);
            Assert.True(m_firmware.Close());
            Assert.True(m_firmware.Close());
        }

        [Fact]
        public void ABadSpeedOrPortFailsAndPrintsTheError()
        {
            // Speed index 4 is not supported, so the open fails and the reason is printed to the
            // console.
            Assert.False(m_firmware.OpenCAN(0, 4, 1));
            Assert.Contains("CAN speed index 4 is not supported", m_console.ToString());
            Assert.False(m_firmware.OpenUART(0, 0));
            Assert.Contains("COM0 can't be opened", m_console.ToString());
            // Besides the console line, the failure reaches subscribers as a report with progress
            // -1.
            Assert.Equal((-1, "COM0 can't be opened"), m_reports[m_reports.Count - 1]);
        }

        [Fact]
        public void ReadsTheFilePartNumberFromTheS0Record()
        {
            Assert.True(m_firmware.GetFilePartNumber(WriteFile("update.s", SRecordFile), out string partNumber, 100));
            Assert.Equal("PN1", partNumber);
            // The Intel hex file has no S0 line, so the call returns false and the part number
            // comes back as an empty string.
            Assert.False(m_firmware.GetFilePartNumber(WriteFile("update.hex", IntelHexFile), out partNumber, 100));
            Assert.Equal("", partNumber);
            Assert.Contains("no part number in update file", m_console.ToString());
            // A path that was never written fails with its own message, distinct from the
            // no-part-number case.
            Assert.False(m_firmware.GetFilePartNumber(Path.Combine(m_folder, "missing.s"), out partNumber, 100));
            Assert.Contains("update file can't be opened", m_console.ToString());
        }

        [Fact]
        public void TheTargetDoesNotAnswerWithNothingOpen()
        {
            // With no interface open, both target queries fail, and the console shows the
            // no-answer message.
            Assert.False(m_firmware.GetTargetControllerType(0, 5, 1, 1, 1, 12, 8, out byte controllerType));
            Assert.False(m_firmware.GetTargetPartNumber(0, 5, 1, 1, 1, 12, 2, out string partNumber, 100));
            Assert.Contains("no answer from target", m_console.ToString());
        }

        [Fact]
        public void DetectsAnAlgorithmOnlyForATargetAndData()
        {
            string file = WriteFile("update.a90", IntelHexFile);
            // For a file with data, the algorithm returned equals the target number passed in (9),
            // while target 0 gives -1.
            Assert.Equal(9, m_firmware.GetAlgorithm(9, file));
            Assert.Equal(-1, m_firmware.GetAlgorithm(0, file));
            // An S-record file with only its S0 line holds no data, so the result is -1 and a -1
            // report names the reason.
            Assert.Equal(-1, m_firmware.GetAlgorithm(9, WriteFile("empty.s", "S0060000504E312A\n")));
            Assert.Equal((-1, "update file holds no data"), m_reports[m_reports.Count - 1]);
        }

        [Fact]
        public void AWriteWithNothingOpenFailsAndReportsMinusOne()
        {
            // Flash checks for an open interface and fails, reporting -1, before anything is
            // written.
            Assert.False(m_firmware.Flash(2, WriteFile("update.s", SRecordFile), 0x0501C601, 0x0501C581));
            Assert.Equal((-1, "no communication interface is open"), m_reports[m_reports.Count - 1]);
        }

        [Fact]
        public void WritesTheFileAndTheTargetThenAnswers()
        {
            string file = WriteFile("update.s", SRecordFile);
            Assert.True(m_firmware.OpenCAN(0, 0, 1));
            // Asked before any write, the target has no part number to give, so this fails even
            // with CAN open; after Flash the same call returns the file's PN1.
            Assert.False(m_firmware.GetTargetPartNumber(0, 5, 5, 1, 1, 12, 2, out string partNumber, 100));

            // Target 20 yields the algorithm that Flash is given, and the controller type read
            // back afterwards is 20 as well.
            int algorithm = m_firmware.GetAlgorithm(20, file);
            Assert.True(m_firmware.Flash(algorithm, file, 0x0505C601, 0x0505C581));
            // The single data record is reported as 4 bytes written to address 5, and the final
            // report reaches progress 100.
            Assert.Contains((0, "writing 4 bytes to address 5"), m_reports);
            Assert.Equal(100, m_reports[m_reports.Count - 1].Progress);

            Assert.True(m_firmware.GetTargetPartNumber(0, 5, 5, 1, 1, 12, 2, out partNumber, 100));
            Assert.Equal("PN1", partNumber);
            Assert.True(m_firmware.GetTargetControllerType(0, 5, 5, 1, 1, 12, 8, out byte controllerType));
            Assert.Equal(20, controllerType);
        }

        [Fact]
        public void ReadsTheDllVersion()
        {
            Assert.Equal(100, m_firmware.GetVersion());
        }
    }
}
