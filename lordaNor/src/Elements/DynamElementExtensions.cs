/*
 * Upgrades an element's project-file data step by step, calling its upgrade once per version from
 * the saved one up to V008.
 */
using System.ComponentModel;
using System.Xml;

namespace lordaNor.Elements
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class DynamElementExtensions
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void UpdgradeToLatestDypVersion(this IWyDynamElement dynamElement, XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            // At or past V008, no call is made.
            while (dypVersion < DynamProjectFileVersion.V008)
            {
                dynamElement.UpgradeFromDypVersion(xmlNode, dypVersion);
                dypVersion++;
            }
        }
    }
}
