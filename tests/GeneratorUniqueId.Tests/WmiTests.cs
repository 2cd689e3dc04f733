/*
 * Drives Form1's ID generation and HardwareInfo against fake machines written as repository text.
 * Before each case, a fresh temp file is written and WMI_REPOSITORY is pointed at it. The cases
 * check which instance and property each part of the ID comes from, how the parts are cleaned and
 * joined, and that a changing counter or a missing part or repository still gives a stable result.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GeneratorUniqueId;
using Xunit;

namespace GeneratorUniqueId.Tests
{
    // One class, so the tests that set WMI_REPOSITORY never run in parallel with each other.
    public class WmiTests
    {
        /// <summary>
        /// The first adapter is not IP-enabled, the Product is blank, and only the logical disk
        /// named after a physical drive carries 42, the free-space value the ID uses.
        /// </summary>
        private const string Machine =
            "[Win32_BaseBoard]\nManufacturer=Maker-One\nProduct= \n" +
            "[Win32_Processor]\nProcessorId=BFEB-FBFF\n" +
            "[Win32_NetworkAdapterConfiguration]\nIPEnabled=False\nMacAddress=02:00:00:00:00:01\n" +
            "[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=00:11:22:33:44:55\n" +
            "[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=66:77:88:99:AA:BB\n" +
            "[Win32_PerfRawData_PerfDisk_LogicalDisk]\nName=C:\nPercentFreeSpace=11\n" +
            "[Win32_PerfRawData_PerfDisk_LogicalDisk]\nName=\\\\.\\PHYSICALDRIVE0\nPercentFreeSpace=42\n" +
            "[Win32_PerfRawData_PerfDisk_PhysicalDisk]\nName=0 C:\nPercentIdleTime=7\n";

        /// <summary>
        /// The stub rereads the file at every query, so a later call within a test takes effect at
        /// once.
        /// </summary>
        private static void UseRepository(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", path);
        }

        [Fact]
        [Trait("Display", "Xvfb")]
        public void WindowShowsTheIdOfTheRepository()
        {
            UseRepository(Machine);
            using (var form = new Form1())
            {
                // Single also fails if the form gains a second TextBox.
                var box = form.Controls.OfType<TextBox>().Single();
                Assert.True(box.ReadOnly);
                Assert.Equal(Form1.GenerateUniqueId().Value, box.Text);
            }
        }

        [Fact]
        public void GenerateUniqueIdJoinsThePartsAndEncodesThem()
        {
            UseRepository(Machine);
            var id = Form1.GenerateUniqueId();
            // "Maker-One" and "BFEB-FBFF" lose their dashes and the first IP-enabled MAC loses its
            // colons. The 42 comes from PHYSICALDRIVE0, not from C:'s 11, and the physical disk's
            // name keeps its space.
            Assert.Equal("MakerOne+BFEBFBFF+42+001122334455+0 C:", id.Key);
            // Value is the URL-safe Base64 of the key's UTF-8 bytes.
            Assert.Equal(id.Key, Encoding.UTF8.GetString(Form1.StringUtilities.FromSafeBase64String(id.Value)));

            // The disk's idle counter moves on between two runs; the ID must not.
            UseRepository(Machine.Replace("PercentIdleTime=7", "PercentIdleTime=8"));
            // Comparing the whole result checks that the key and the encoded value are both
            // unchanged.
            Assert.Equal(id, Form1.GenerateUniqueId());

            // Logical disks named by volume only: the part is skipped, the ID is still made.
            UseRepository(Machine.Replace("PHYSICALDRIVE0", "HarddiskVolume1"));
            // With no logical disk named after a drive, the 42 part drops out and four parts
            // remain, still joined by +.
            Assert.Equal("MakerOne+BFEBFBFF+001122334455+0 C:", Form1.GenerateUniqueId().Key);
        }

        [Fact]
        public void HardwareInfoRules()
        {
            // The first board's Manufacturer is blank, so the brand must come from the second
            // board and not the third. No board has a Product, so the name falls back to "None".
            UseRepository(
                "[Win32_BaseBoard]\nManufacturer= \n[Win32_BaseBoard]\nManufacturer=Second\n[Win32_BaseBoard]\nManufacturer=Third\n" +
                "[Win32_NetworkAdapterConfiguration]\nIPEnabled=False\nMacAddress=02:00:00:00:00:01\n" +
                "[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=00:11:22:33:44:55\n");
            Assert.Equal("Second", Form1.HardwareInfo.GetMainboardBrand());
            Assert.Equal("None", Form1.HardwareInfo.GetMainboardName());
            Assert.Equal("001122334455", Form1.HardwareInfo.GetMACAddress());

            // With the repository file missing, the query fails and the brand is an empty string
            // rather than an exception.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(Path.GetTempPath(), "no-such-repository.txt"));
            Assert.Equal("", Form1.HardwareInfo.GetMainboardBrand());
        }
    }
}
