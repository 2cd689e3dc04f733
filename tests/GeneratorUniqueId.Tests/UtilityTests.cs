/*
 * Pins down helpers nested in Form1, and ModuleInfo, against known values. These are the digests
 * of "abc" for each algorithm, with file hashing required to match string hashing, plus the
 * URL-safe Base64 encoding with its edge cases and metadata-token lookups checked against
 * reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using GeneratorUniqueId;
using ModuleReflection;
using Xunit;
using static GeneratorUniqueId.Form1.HashUtilities;

namespace GeneratorUniqueId.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void HashesAreLowercaseHexDigests()
        {
            // Digests are lowercase hex with no separators, so the length is twice the hash size:
            // 32 characters for MD5, 128 for SHA512.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GetHashFromString("abc", Algorithm.MD5));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", GetHashFromString("abc", Algorithm.SHA1));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", GetHashFromString("abc", Algorithm.SHA256));
            Assert.Equal("cb00753f45a35e8bb5a03d699ac65007272c32ab0eded1631a8b605a43ff5bed8086072ba1e7cc2358baeca134c825a7", GetHashFromString("abc", Algorithm.SHA384));
            Assert.Equal("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f", GetHashFromString("abc", Algorithm.SHA512));

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            // Every member of Algorithm is covered, so a value added to the enum must also hash a
            // file exactly as it hashes the same text.
            foreach (Algorithm algorithm in Enum.GetValues(typeof(Algorithm)))
                Assert.Equal(GetHashFromString("abc", algorithm), GetHashFromFile(file, algorithm));
            // Failures give an empty string rather than an exception, both for a file that does
            // not exist and for a null input.
            Assert.Equal("", GetHashFromFile(file + ".missing", Algorithm.SHA256));
            Assert.Equal("", GetHashFromString(null, Algorithm.SHA256));
        }

        [Fact]
        public void SafeBase64RoundTrips()
        {
            // 0xFB 0xFF is "+/8=" in standard Base64; + becomes -, / becomes _ and the padding is
            // dropped, giving "-_8".
            Assert.Equal("-_8", Form1.StringUtilities.ToSafeBase64String(new byte[] { 0xFB, 0xFF }));
            Assert.Equal(new byte[] { 0xFB, 0xFF }, Form1.StringUtilities.FromSafeBase64String("-_8"));
            string text = "Maker+CPU+42?";
            Assert.Equal(text, Encoding.UTF8.GetString(Form1.StringUtilities.FromSafeBase64String(Form1.StringUtilities.ToSafeBase64String(text))));
            // Whitespace-only text encodes to null, and an empty string decodes to null.
            Assert.Null(Form1.StringUtilities.ToSafeBase64String(" "));
            Assert.Null(Form1.StringUtilities.FromSafeBase64String(""));
            // A length of 5 is 1 mod 4, which no Base64 text can have even after padding is
            // removed; here the decoder must throw rather than return null.
            Assert.Throws<ArgumentOutOfRangeException>(() => Form1.StringUtilities.FromSafeBase64String("abcde"));
        }

        [Fact]
        public void ModuleInfoResolvesTheProgramsTokens()
        {
            FieldInfo field = typeof(Form1).GetField("textBox1", BindingFlags.NonPublic | BindingFlags.Instance);
            // Tokens read from reflection must resolve back to the same type and field. 0x02FFFFFF
            // is a TypeDef token with the highest row number, which the module has no row for, so
            // the lookup must throw.
            Assert.Equal(typeof(Form1), Type.GetTypeFromHandle(ModuleInfo.GetTypeHandleByToken(typeof(Form1).MetadataToken)));
            Assert.Equal(field, FieldInfo.GetFieldFromHandle(ModuleInfo.GetFieldHandleByToken(field.MetadataToken)));
            Assert.ThrowsAny<Exception>(() => ModuleInfo.GetTypeHandleByToken(0x02FFFFFF));
        }
    }
}
