/*
 * Gathers licence state once per construction and answers licence questions from it. The
 * constructor pulls the licence list from the bus and keeps the first valid entry for each of two
 * application codes. Unless a debugger is attached, it also creates the dongle object from the
 * executable's license folder. All results sit in static properties, so every WyLicence instance
 * and the WySelectLicence dialog read the state left by the last construction. UserHasLicence
 * first accepts a matching bus licence, then falls back to the dongle's licence and feature
 * checks.
 */
using Calsaria.Support.Licence;
using Calsaria.WyBus;
using System.Collections.Generic;
using lordaNor.WyBus;

namespace lordaNor.Security {
    public class WyLicence {

        public enum CopyProtectionType
        {
            None = 0,
            DinkeyDonglePro = 1,
            calsariaCONNECT = 2
        }
        
        /// <summary>
        /// The WyBusLicenses
        /// </summary>
        public static List<CWyBusLicense> WyBusLicenses { get; private set; }

        /// <summary>
        /// The LordaNorLicense
        /// </summary>
        public static CWyBusLicense LordaNorLicense { get; private set; }

        /// <summary>
        /// The CalsariaChartLicense
        /// </summary>
        public static CWyBusLicense CalsariaChartLicense { get; private set; }
        /// <summary>
        /// The DinkeyDonglePro
        /// </summary>
        public static DinkeyDonglePro DinkeyDonglePro { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="WyLicence"/> class.
        /// </summary>
        /// <param name="objWyBus">The objWyBus<see cref="Calsaria.WyBus.WyBus"/></param>
        public WyLicence(Calsaria.WyBus.WyBus objWyBus)
        {
            // The dongle library path is the license folder beside the running executable; for
            // example, C:\App\app.exe gives C:\App\license.
            var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "license");
            
            WyBusLicenses = objWyBus.GetLicenses();
            // Find returns null when no entry has this application code in the Valid state, and
            // the first match when several do; the checks below read a null property as no bus
            // licence.
            LordaNorLicense = WyBusLicenses.Find(p=> p.Application == "029-DYNAM"
                                               && p.State == WyBusLicenseState.Valid);
            CalsariaChartLicense = WyBusLicenses.Find(p => p.Application == "029-CHART"
                                               && p.State == WyBusLicenseState.Valid);            

            bool licenceCheckOnLocalDevicesOnly = false;

            // With a debugger attached no dongle object is created here, so only bus licences or a
            // dongle object set by an earlier construction can satisfy the checks.
            if (System.Diagnostics.Debugger.IsAttached) {
                WyDal.LogWarning("WyLicence", "Dinkey Dongle is DISABLED");
            }
            else {
                DinkeyDonglePro = new DinkeyDonglePro(path, "lordaNor", 11070, "DYNAM_II", "DynamII",
                                                             licenceCheckOnLocalDevicesOnly);
                WyDal.LogInfo("WyLicence", "Dinkey Dongle library loaded from path " + path);
            }            
        }

        /// <summary>
        /// Defines a wyLicence flag check.
        /// </summary>
        /// <returns>True if the user has the stated licence.</returns>
        public  bool UserHasLicence(WyLicenceFlag flags) {
            //Check wyBUS CopyMinder licenses:
            if (flags == WyLicenceFlag.LordaNor) {
                // A valid bus licence for the requested flag returns true without touching the
                // dongle.
                if (LordaNorLicense != null) {
                    return true;
                }
            } else if (flags == WyLicenceFlag.CalsariaChart) {
                if (CalsariaChartLicense != null) {
                    return true;
                }
            }
            // Any other flag, or a flag without a bus licence, falls through to the dongle, which
            // must pass CheckLicence and then the feature check for these flags.
            if (DinkeyDonglePro != null && DinkeyDonglePro.CheckLicence()) {
                if (DinkeyDonglePro.CheckLicenceFeatures(flags)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Use for internal checks only.
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public bool CheckLicenceFeatures(WyLicenceFlag flags)
        {
            // Unlike UserHasLicence, this skips the bus licences and CheckLicence and asks the
            // dongle only about the features as their integer value; it returns false when there
            // is no dongle object.
            if (DinkeyDonglePro != null && DinkeyDonglePro.CheckLicenceFeatures((int)flags)) {
                return true;
            }
            return false;
        }

        public static CopyProtectionType ShowCurrentLicenceDialogue()
        {
            // The dialog is opened with None so that its constructor detects the protection
            // itself; Cancel or any result other than OK yields None.
            var dlg = new WySelectLicence(WySelectLicence.ProgramType.LordaNor, CopyProtectionType.None);
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK) {
                return dlg.GetCurrentCopyProtection();
            }
            else {
                return CopyProtectionType.None;
            }
        }
    }
}
