using System;
using System.Collections.Generic;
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
        private const string Machine =
            "[Win32_BaseBoard]\nManufacturer=Maker-One\nProduct= \n" +
            "[Win32_Processor]\nProcessorId=BFEB-FBFF\n" +
            "[Win32_NetworkAdapterConfiguration]\nIPEnabled=False\nMacAddress=02:00:00:00:00:01\n" +
            "[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=00:11:22:33:44:55\n" +
            "[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=66:77:88:99:AA:BB\n" +
            "[Win32_PerfRawData_PerfDisk_LogicalDisk]\nName=C:\nPercentFreeSpace=11\n" +
            "[Win32_PerfRawData_PerfDisk_LogicalDisk]\nName=\\\\.\\PHYSICALDRIVE0\nPercentFreeSpace=42\n" +
            "[Win32_PerfRawData_PerfDisk_PhysicalDisk]\nName=0 C:\nPercentIdleTime=7\n";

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
            Assert.Equal("MakerOne+BFEBFBFF+42+001122334455+7", id.Key);
            Assert.Equal(id.Key, Encoding.UTF8.GetString(Form1.StringUtilities.FromSafeBase64String(id.Value)));

            UseRepository(Machine.Replace("PHYSICALDRIVE0", "PHYSICALDRIVE1"));
            Assert.Throws<KeyNotFoundException>(() => Form1.GenerateUniqueId());
        }

        [Fact]
        public void HardwareInfoRules()
        {
            UseRepository(
                "[Win32_BaseBoard]\nManufacturer= \n[Win32_BaseBoard]\nManufacturer=Second\n[Win32_BaseBoard]\nManufacturer=Third\n" +
                "[Win32_NetworkAdapterConfiguration]\nIPEnabled=False\nMacAddress=02:00:00:00:00:01\n" +
                "[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=00:11:22:33:44:55\n");
            Assert.Equal("Second", Form1.HardwareInfo.GetMainboardBrand());
            Assert.Equal("None", Form1.HardwareInfo.GetMainboardName());
            Assert.Equal("001122334455", Form1.HardwareInfo.GetMACAddress());

            Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(Path.GetTempPath(), "no-such-repository.txt"));
            Assert.Equal("", Form1.HardwareInfo.GetMainboardBrand());
        }
    }
}
