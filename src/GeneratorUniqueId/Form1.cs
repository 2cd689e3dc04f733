/*
 * Builds a machine identifier from WMI hardware queries and shows it in a read-only text box when
 * the form opens. GenerateUniqueId collects the baseboard maker and product, the processor ID, a
 * logical-disk counter value, the first IP-enabled adapter's MAC and a physical-disk instance name
 * from HardwareInfo. It joins the non-blank parts with "+", strips hyphens, and encodes the result
 * with StringUtilities as URL-safe Base64. HashUtilities turns strings or file contents into
 * lowercase hex digests. The nested helper classes share no state, and each call queries WMI
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace GeneratorUniqueId
{
    public class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Only Value, the Base64 form, is displayed; Key, the joined plain string, is not used
            // here. Any exception from the hardware queries propagates out of the constructor.
            textBox1.Text = GenerateUniqueId().Value;
        }

        /// <summary>
        /// Returns a pair whose Key is the hyphen-free "+"-joined hardware string and whose Value
        /// is that string in URL-safe Base64, or null when every part was blank.
        /// </summary>
        internal static KeyValuePair<string, string> GenerateUniqueId()
        {
            List<string> lstStr = new List<string>();
            // GetMainboardBrand returns "" on failure, so this part is dropped by the join below.
            lstStr.Add(HardwareInfo.GetMainboardBrand());
            // The "None" fallback is not blank, so it is kept as a part of the ID.
            lstStr.Add(HardwareInfo.GetMainboardName());
            lstStr.Add(HardwareInfo.GetProcessorId());
            // Looks up the logical-disk map by the literal key "\\.\PHYSICALDRIVE0"; when no instance
            // carries that exact name the part stays null and is skipped below.
            HardwareInfo.GetHDDSerialNo().TryGetValue("\\\\.\\PHYSICALDRIVE0", out string logicalDisk);
            lstStr.Add(logicalDisk);
            // Colons are already removed; this is empty, and so skipped, when no adapter has
            // IPEnabled set.
            lstStr.Add(HardwareInfo.GetMACAddress());
            // ElementAt(0) throws when the physical-disk class returns no instances; which entry
            // comes first follows WMI enumeration order, so the name used depends on that order. The
            // instance name is taken, not its live idle-time counter, so the ID stays the same.
            lstStr.Add(HardwareInfo.GetDiskDriveHDDSerialNo().ElementAt(0).Key);


            // Example: parts "", "B", null and "C-1" leave str blank at first, so "B" becomes the
            // first part. The loop then skips null, gives "B+C-1", and the Replace below turns it
            // into "B+C1".
            string str = string.Empty;
            foreach (string item in lstStr)
            {
                // While str is still blank, the current item starts the string instead of being
                // appended, so no leading "+" appears even if the first parts are empty.
                if (string.IsNullOrWhiteSpace(str))
                {
                    str = string.IsNullOrWhiteSpace(item) ? "" : item;
                    continue;
                }

                if (string.IsNullOrWhiteSpace(item)) continue;
                str += "+" + item;
            }
            // Hyphens are removed from every part after joining, so "+" stays the only separator.
            str = str.Replace("-", "");
            string hash = HashUtilities.GetHashFromString(str, HashUtilities.Algorithm.SHA512);
            // Example: a joined string "ab" gives bytes 0x61 0x62, Base64 "YWI=", and with padding
            // cut, "YWI".
            string b64Str = StringUtilities.ToSafeBase64String(str);
            return new KeyValuePair<string, string>(str, b64Str);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The designer container is disposed only on an explicit dispose and only when it was
        /// created, then the base Form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 25);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(373, 77);
            this.textBox1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Your ID is below:";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(397, 114);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "Form1";
            this.Text = "Unique ID";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox textBox1;
        private Label label1;

        /// <summary>
        /// Holds only static members; digests are returned as lowercase hex, and an empty string
        /// means the hash failed.
        /// </summary>
        public abstract class HashUtilities
        {
            /// <summary>
            /// The open file stream is read to its end by ComputeHash. A missing file, a locked
            /// file or a read error is written to the console and yields an empty string.
            /// </summary>
            public static string GetHashFromFile(string file, Algorithm algorithm)
            {
                string res;
                try
                {
                    using (var fsIn = File.OpenRead(file))
                    {
                        byte[] hash = null;
                        switch (algorithm)
                        {
                            case Algorithm.MD5:
                                using (var md5 = MD5.Create())
                                    hash = md5.ComputeHash(fsIn);
                                break;
                            case Algorithm.SHA1:
                                using (var sha1 = SHA1.Create())
                                    hash = sha1.ComputeHash(fsIn);
                                break;
                            case Algorithm.SHA256:
                            // Values outside the listed cases fall through to SHA-256.
                            default:
                                using (var sha256 = SHA256.Create())
                                    hash = sha256.ComputeHash(fsIn);
                                break;
                            case Algorithm.SHA384:
                                using (var sha384 = SHA384.Create())
                                    hash = sha384.ComputeHash(fsIn);
                                break;
                            case Algorithm.SHA512:
                                using (var sha512 = SHA512.Create())
                                    hash = sha512.ComputeHash(fsIn);
                                break;

                        }
                        res = GetStringFromHash(hash);
                    }
                }
                catch (Exception exp)
                {
                    Console.WriteLine("Error: " + exp.Message);
                    res = string.Empty;
                }
                return res;
            }

            /// <summary>
            /// Hashes the UTF-8 bytes of str. A null str makes GetBytes throw, and the catch turns
            /// that into an empty string.
            /// </summary>
            public static string GetHashFromString(string str, Algorithm algorithm)
            {
                string res;
                try
                {
                    byte[] hash = null;
                    switch (algorithm)
                    {
                        case Algorithm.MD5:
                            using (var md5 = MD5.Create())
                                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                            break;
                        case Algorithm.SHA1:
                            using (var sha1 = SHA1.Create())
                                hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(str));
                            break;
                        case Algorithm.SHA256:
                        default:
                            using (var sha256 = SHA256.Create())
                                hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(str));
                            break;
                        case Algorithm.SHA384:
                            using (var sha384 = SHA384.Create())
                                hash = sha384.ComputeHash(Encoding.UTF8.GetBytes(str));
                            break;
                        case Algorithm.SHA512:
                            using (var sha512 = SHA512.Create())
                                hash = sha512.ComputeHash(Encoding.UTF8.GetBytes(str));
                            break;

                    }
                    res = GetStringFromHash(hash);
                }
                catch (Exception exp)
                {
                    Console.WriteLine("Error: " + exp.Message);
                    res = string.Empty;
                }
                return res;
            }

            /// <summary>
            /// GetStringFromHash method is retrieved string
            /// </summary>
            /// <param name="hash"></param>
            /// <returns>string has</returns>
            private static string GetStringFromHash(byte[] hash)
            {
                // Each byte becomes exactly two hex digits, so the length doubles: SHA-512's 64
                // bytes give 128 characters, and 0x0A becomes "0a".
                var strHexa = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    strHexa.Append(hash[i].ToString("x2"));
                }
                return strHexa.ToString();
            }


            public enum Algorithm
            {
                /// <summary>
                /// The MD5
                /// </summary>
                MD5,
                /// <summary>
                /// The SHA 1
                /// </summary>
                SHA1,
                /// <summary>
                /// The SHA 256
                /// </summary>
                SHA256,
                /// <summary>
                /// The SHA 384
                /// </summary>
                SHA384,
                /// <summary>
                /// The SHA 512
                /// </summary>
                SHA512
            }
        }

        /// <summary>
        /// Static WMI readers; each method opens and disposes its own collection.
        /// </summary>
        public abstract class HardwareInfo
        {
            /// <summary>
            /// Reads ProcessorId from the first Win32_Processor instance only; the loop breaks
            /// after one item even when the value is null, giving "".
            /// </summary>
            public static string GetProcessorId()
            {
                string str = string.Empty;
                using (ManagementObjectCollection managementObjectCollection = new ManagementClass("Win32_Processor").GetInstances())
                {
                    using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = managementObjectCollection.GetEnumerator())
                    {
                        while (managementObjectEnumerator.MoveNext())
                        {
                            object obj = ((ManagementObject)managementObjectEnumerator.Current)["ProcessorId"];
                            if (obj != null)
                            {
                                str = obj.ToString();
                            }
                            break;
                        }
                    }
                }
                return str;
            }

            /// <summary>
            /// Maps each Win32_PerfRawData_PerfDisk_PhysicalDisk instance's Name to its
            /// PercentIdleTime as a string. Dictionary.Add throws when two instances share a name
            /// or when Name is not a string and comes through as null.
            /// </summary>
            public static Dictionary<string, string> GetDiskDriveHDDSerialNo()
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                ManagementClass win32_perfRawData_PerfDisk_PhysicalDisk = new ManagementClass("Win32_PerfRawData_PerfDisk_PhysicalDisk");
                using (ManagementObjectCollection managementObjectCollection = win32_perfRawData_PerfDisk_PhysicalDisk.GetInstances())
                {
                    foreach (ManagementObject mo in managementObjectCollection)
                    {
                        result.Add(mo["Name"] as string, System.Convert.ToString(mo["PercentIdleTime"]));
                    }
                }
                return result;
            }
            /// <summary>
            /// Maps each Win32_PerfRawData_PerfDisk_LogicalDisk instance's Name to its
            /// PercentFreeSpace as a string. The same duplicate or null-key rule of Dictionary.Add
            /// applies.
            /// </summary>
            public static Dictionary<string, string> GetHDDSerialNo()
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                ManagementClass win32_perfRawData_PerfDisk_LogicalDisk = new ManagementClass("Win32_PerfRawData_PerfDisk_LogicalDisk");
                using (ManagementObjectCollection managementObjectCollection = win32_perfRawData_PerfDisk_LogicalDisk.GetInstances())
                {
                    foreach (ManagementObject mo in managementObjectCollection)
                    {
                        result.Add(mo["Name"] as string, System.Convert.ToString(mo["PercentFreeSpace"]));
                    }
                }
                return result;
            }

            /// <summary>
            /// Returns the MacAddress of the first adapter configuration with IPEnabled true, with
            /// colons removed, or "" when none qualifies.
            /// </summary>
            public static string GetMACAddress()
            {
                string text = string.Empty;
                using (ManagementObjectCollection managementObjectCollection = new ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances())
                {
                    using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = managementObjectCollection.GetEnumerator())
                    {
                        while (managementObjectEnumerator.MoveNext())
                        {
                            using (ManagementObject managementObject = (ManagementObject)managementObjectEnumerator.Current)
                            {
                                // Once a MAC is found, later adapters are still enumerated and
                                // disposed but no longer read.
                                if (text == string.Empty)
                                {
                                    // The unboxing cast throws if IPEnabled comes back null for an
                                    // instance.
                                    if ((bool)managementObject["IPEnabled"])
                                    {
                                        text = managementObject["MacAddress"].ToString();
                                    }
                                    managementObject.Dispose();
                                }
                            }
                        }
                    }
                }
                text = text.Replace(":", "");
                return text;
            }

            /// <summary>
            /// Returns the first non-blank Manufacturer among Win32_BaseBoard instances. A failing
            /// instance is skipped, and a failing query yields "".
            /// </summary>
            public static string GetMainboardBrand()
            {
                try
                {
                    using (ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher("root\\CIMV2", string.Format("SELECT * FROM {0}", "Win32_BaseBoard")).Get())
                    {
                        using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = managementObjectCollection.GetEnumerator())
                        {
                            while (managementObjectEnumerator.MoveNext())
                            {
                                ManagementObject managementObject = (ManagementObject)managementObjectEnumerator.Current;
                                try
                                {
                                    string text = managementObject.GetPropertyValue("Manufacturer")?.ToString();
                                    if (!string.IsNullOrWhiteSpace(text))
                                    {
                                        return text;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // Reached when every instance was blank or failed to read.
                        return "";
                    }
                }
                catch
                {
                }

                return "";
            }


            /// <summary>
            /// Returns the first baseboard Product value that can be read. A null value throws on
            /// ToString, and the catch moves on to the next instance. "None" is returned when
            /// nothing was found.
            /// </summary>
            public static string GetMainboardName()
            {
                using (ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher("root\\CIMV2", string.Format("SELECT * FROM {0}", "Win32_BaseBoard")).Get())
                using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = managementObjectCollection.GetEnumerator())
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        try
                        {
                            return managementObject.GetPropertyValue("Product").ToString();
                        }
                        catch
                        {
                        }
                    }
                }

                return "None";
            }
        }
        /// <summary>
        /// Encodes to and decodes from Base64 with URL-safe characters and no padding.
        /// </summary>
        public abstract class StringUtilities
        {

            public static string ToSafeBase64String(string plainText)
            {
                // Blank input, including whitespace-only text, returns null instead of an
                // encoding.
                if (string.IsNullOrWhiteSpace(plainText))
                    return null;

                var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                return ToSafeBase64String(plainTextBytes);
            }

            public static string ToSafeBase64String(byte[] input)
            {
                // Cuts the trailing "=" padding at the first "=", then swaps "+" for "-" and "/"
                // for "_", so the text needs no escaping in URLs.
                return Convert.ToBase64String(input)
                    .Split(new[] { '=' })[0]
                    .Replace('+', '-')
                    .Replace('/', '_');
            }


            /// <summary>
            /// Reverses ToSafeBase64String by restoring padding and the standard alphabet before
            /// decoding; blank input returns null.
            /// </summary>
            public static byte[] FromSafeBase64String(string input)
            {
                if (string.IsNullOrWhiteSpace(input))
                    return null;

                var result = input;

                // Unpadded Base64 length mod 4 can only be 0, 2 or 3. For example, "YWI" has
                // length 3, so one "=" is added, and a remainder of 1 cannot come from any byte
                // count.
                switch (result.Length % 4)
                {
                    case 0:
                        break;
                    case 1:
                        throw new ArgumentOutOfRangeException("input", "Length of request.QueryString get parameter was invalid");
                    case 2:
                        result = result + "==";
                        break;
                    case 3:
                        result = result + "=";
                        break;
                }

                result = result
                    .Replace('_', '/')
                    .Replace('-', '+');

                // Other invalid characters make Convert.FromBase64String throw a FormatException.
                return Convert.FromBase64String(result);
            }
        }
    }
}
