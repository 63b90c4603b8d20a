using System.Runtime.InteropServices;
using System.Text;
using System;
namespace ObsaVio.BackupBA
{
    public static class Msi
    {
        public const int ERROR_SUCCESS = 0;
        public const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

        /// <summary>
        /// Enumerates all the products that have a given UpgradeCode.
        /// </summary>
        /// <param name="strUpgradeCode">Specifies the UpgradeCode whose products should be enumerated.</param>
        /// <param name="reserved">Reserved; must be 0.</param>
        /// <param name="iIndex">Index used by the client to iterate through all of the products with the specified UpgradeCode.</param>
        /// <param name="sbProductCode">Buffer in which to return the ProductCode.</param>
        [DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern UInt32 MsiEnumRelatedProducts(
            string strUpgradeCode,
            Int32 reserved,
            Int32 iIndex,
            [Out] StringBuilder sbProductCode
            );

        /// <summary>
        /// Gets information about installed products.
        /// </summary>
        /// <param name="product">Specifies the ProductCode of the product to query.</param>
        /// <param name="property">Specifies a string that identifies the product property value to be resolved.</param>
        /// <param name="valueBuf">Address of the buffer that receives the information requested. This can be NULL if the size of the returned information is not needed at this time.</param>
        /// <param name="len">Address of the variable with the number of TCHARs contained in the buffer pointed to by the valueBuf parameter. In addition, bufferLength can be a pointer to zero, in which case puiValueBuf can be NULL.</param>
        [DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int MsiGetProductInfo(
            string product,
            string property,
            [Out] StringBuilder valueBuf,
            ref int len
            );

        /// <summary>
        /// Returns the version of the first product registered under upgradeCode, or null when none
        /// is found or its version cannot be read.
        /// </summary>
        public static Version GetInstalledVersion(string upgradeCode)
        {
            Version installedVer = null;

            var sbProductCode = new StringBuilder(255);
            var sbVersion = new StringBuilder(255);
            // Counted in characters and must not exceed sbVersion's capacity. The call replaces it
            // with the length it returns.
            int length = 255;
            // Index 0 looks only at the first related product. Any other products sharing the
            // upgrade code are ignored, and any nonzero result leaves the version null.
            var result = MsiEnumRelatedProducts(upgradeCode, 0, 0, sbProductCode);
            if (result == (uint)ERROR_SUCCESS)
            {
                var infoResult = MsiGetProductInfo(sbProductCode.ToString(), @"VersionString",
                    sbVersion, ref length);
                if (infoResult == ERROR_SUCCESS)
                {
                    // Version throws when the string is not two to four numeric parts.
                    installedVer = new Version(sbVersion.ToString());
                }
            }

            return installedVer;
        }
    }
}
