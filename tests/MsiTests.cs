/*
 * Tests Msi.GetInstalledVersion against a products file that the MSI_PRODUCTS variable names. Each
 * line of that file holds an upgrade code, a product code and a version. Each test writes a fresh
 * file and points the variable at it before calling.
 */
using System;
using System.IO;
using ObsaVio.BackupBA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Msi.GetInstalledVersion over the msi.dll stand-in (stubs/msi), whose products file the
    /// environment variable MSI_PRODUCTS names.
    /// </summary>
    public class MsiTests
    {
        const string UpgradeCode = "{1B0F5E2C-0D7E-4A5C-9A41-1C2F1E2D3A4B}";

        /// <summary>
        /// The variable belongs to the whole process, so the latest write decides which file every
        /// later lookup reads.
        /// </summary>
        static void WriteProducts(params string[] lines)
        {
            var file = Path.Combine(Path.GetTempPath(), "msi-products-" + Guid.NewGuid().ToString("N"));
            File.WriteAllLines(file, lines);
            Environment.SetEnvironmentVariable("MSI_PRODUCTS", file);
        }

        [Fact]
        public void GetInstalledVersion_ReturnsTheFirstProductsVersion()
        {
            WriteProducts(
                "{00000000-0000-0000-0000-000000000001} {AAAAAAAA-0000-0000-0000-000000000001} 9.9.9",
                UpgradeCode + " {AAAAAAAA-0000-0000-0000-000000000002} 1.4.2.7",
                UpgradeCode + " {AAAAAAAA-0000-0000-0000-000000000003} 2.0.0");

            Assert.Equal(new Version(1, 4, 2, 7), Msi.GetInstalledVersion(UpgradeCode));
        }

        [Fact]
        public void GetInstalledVersion_UnknownUpgradeCode_IsNull()
        {
            WriteProducts("{00000000-0000-0000-0000-000000000001} {AAAAAAAA-0000-0000-0000-000000000001} 9.9.9");

            // An upgrade code with no matching product gives null rather than an exception.
            Assert.Null(Msi.GetInstalledVersion(UpgradeCode));
        }

        [Fact]
        public void GetInstalledVersion_VersionThatIsNoVersion_Throws()
        {
            WriteProducts(UpgradeCode + " {AAAAAAAA-0000-0000-0000-000000000002} beta");

            // Version text that cannot be parsed surfaces as an ArgumentException or a subclass of
            // it, and ThrowsAny accepts either.
            Assert.ThrowsAny<ArgumentException>(() => Msi.GetInstalledVersion(UpgradeCode));
        }
    }
}
