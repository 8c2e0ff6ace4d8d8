/*
 * Adapts a native licensing DLL, cm.dll, to the LicenceBase contract. The constructor loads the
 * 32- or 64-bit DLL through the nested CopyMinderWrapper. It also seeds the cm.dll.cm.ini files
 * beside both copies with message and network settings. Each licence property calls one exported
 * function through a delegate and turns its ErrorCodes result into a bool, string, date or bit
 * mask. CheckLicence runs a challenge check with four random values and compares the DLL's answer
 * with RunAlg1Locally. It stores the outcome in _lastErrorCode, which StatusMessage maps to a
 * resource text, so the status reflects the most recent CheckLicence call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Calsaria.Support.IO;
using Calsaria.Support.Properties;

namespace Calsaria.Support.Licence
{
    using Resources = Calsaria.Support.Properties.Resources;

    /// <summary>
    /// Every query reaches the DLL through _copyMinderWrapper; the only state kept between calls is
    /// _lastErrorCode.
    /// </summary>
    public class CopyMinder : LicenceBase
    {
        private readonly CopyMinderWrapper _copyMinderWrapper;

        /// <summary>
        /// Product codes that callers can pass to the constructor to pick which product the
        /// instance represents.
        /// </summary>
        public const string CalsariaDeveloperId = "YOUR_DEVELOPER_ID";
        public const string DynamIIProductCode = "CALSARIA_CM_DYNAM2";
        public const string WynsertProductCode = "CALSARIA_CM_WYNSERT";
        public const string CalsariaSpecProductCode = "CALSARIA_CM_SPEC";
        /// <summary>
        /// These initial values are replaced by the constructor arguments, so they only matter if a
        /// derived path skips that assignment.
        /// </summary>
        private string _developerId = CalsariaDeveloperId;
        private string _productCode = DynamIIProductCode;
        /// <summary>
        /// Starts as NotAnErrorCode so StatusMessage reports the no-licence text until CheckLicence
        /// has run.
        /// </summary>
        private ErrorCodes _lastErrorCode = ErrorCodes.NotAnErrorCode;
        /// <summary>
        /// Section and key names used by CreateIniFile when it reads and writes the DLL's settings
        /// file.
        /// </summary>
        private const string IniSectionMain = "Main";
        private const string IniSectionMessages = "Messages";
        private const string IniMainNetworkPath = "CopyMinderNetworkPath";
        private const string IniMainLogfile = "Logfile";
        private const string IniMainForceWebCheck = "ForceWebCheck";
        private const string IniMainShowActivationByProductKey = "ActivationByProductKey";
        private const string IniMainShowTrial = "Trial";
        private const string IniMainShowNetworkClient = "NetworkClientAllowed";
        private const string IniMainAutoDetectServer = "AutoDetectCMServer";
        private const string IniMainProductKey = "ProductKey";
        private const string IniMsgShowWebCheck = "ShowWebCheckMessage";
        private const string IniMsgShowWebProgress = "ShowWebProgressBar";
        private const string IniMsgShowNetworkProgress = "ShowNetworkProgressBar";
        private const string IniMsgShowRegistration = "ShowNetworkProgressBar";

        /// <summary>
        /// licenceDllPath is a directory without a trailing separator: the wrapper and the ini
        /// paths append "\cm.dll" or "\x64\..." to it.
        /// </summary>
        public CopyMinder(string licenceDllPath, string applicationName, string developerId, string productCode) :
            base(licenceDllPath, applicationName)
        {
            _developerId = developerId;
            _productCode = productCode;
            _copyMinderWrapper = new CopyMinderWrapper(licenceDllPath);

            // The settings file is written next to both DLL copies, so whichever bitness gets
            // loaded finds the same defaults.
            CreateIniFile($"{licenceDllPath}\\cm.dll.cm.ini");
            CreateIniFile($"{licenceDllPath}\\x64\\cm.dll.cm.ini");
        }

        public override bool CanCreateLicence => true;

        /// <summary>
        /// Succeeds only when the check call with the CheckProtection_CreateLicence option returns
        /// NoError; _lastErrorCode is not updated here.
        /// </summary>
        public override bool CreateLicence()
        {
            return _copyMinderWrapper.CheckProtection(CopyMinderWrapper.CheckProtection_CreateLicence) == ErrorCodes.NoError;
        }

        /// <summary>
        /// Returns true only if the DLL check succeeds and its algorithm result matches the local
        /// one; in silent mode, a missing product key stops it before the DLL check runs.
        /// </summary>
        public override bool CheckLicence(bool silent, bool forceUpdate)
        {
            var rnd = new Random();
            // Fresh values on each call, so the expected answer differs every time and is
            // recomputed locally below.
            var algVars = new[] { rnd.Next(), rnd.Next(), rnd.Next(), rnd.Next() };

            if (silent)
            {
                // Without a key, the method sets NotAnErrorCode so StatusMessage shows the
                // no-licence text instead of a DLL error.
                if (!HasValidProductKey)
                {
                    _lastErrorCode = ErrorCodes.NotAnErrorCode;
                    return false;
                }
            }

            var algResult = 0;

            // forceUpdate selects the force-update variant of the silent check; otherwise the
            // plain silent option is used.
            var options = forceUpdate ? CopyMinderWrapper.CheckProtection_SilentForceUpdate : CopyMinderWrapper.CheckProtection_Silent;
            _lastErrorCode = _copyMinderWrapper.CheckProtectionWithAlgorithm(options, algVars.Length, algVars, ref algResult);
            if (_lastErrorCode != ErrorCodes.NoError)
            {
                return false;
            }

            // A mismatch returns false while _lastErrorCode still holds NoError from the check
            // above.
            if (algResult != RunAlg1Locally(algVars))
            {
                return false;
            }

            // The buffer capacity of 7 sets how many characters the native call may write. After
            // this call, _lastErrorCode holds GetDid's result, which is what StatusMessage reports
            // after a passing check.
            StringBuilder did = new StringBuilder(7);
            _lastErrorCode = _copyMinderWrapper.GetDid(did);

            return true;
        }

        public override bool HasValidProductCode
        {
            get
            {
                var productCode = new StringBuilder(100);
                // Both conditions are needed: a NoError call can still leave the 100-character
                // buffer empty, and that counts as no product code.
                return _copyMinderWrapper.GetProductCode(productCode) == ErrorCodes.NoError && productCode.Length > 0;
            }
        }

        public override string ProductCode
        {
            get
            {
                var productCode = new StringBuilder(100);
                var result = _copyMinderWrapper.GetProductCode(productCode);
                // Formatting the enum shows its name when it is defined, for example "Error Code:
                // DotCmFileNotFound" for 81, and the bare number otherwise.
                return result == ErrorCodes.NoError ? productCode.ToString() : $"Error Code: {result}";
            }
        }

        public override bool HasValidProductKey
        {
            get
            {
                var productKey = new StringBuilder(100);
                var result = _copyMinderWrapper.GetProductKeyA(productKey);
                // The DLL call is made before either test; an empty key with NoError still yields
                // false.
                return productKey.Length > 0 && result == ErrorCodes.NoError;
            }
        }

        public override string ProductKey
        {
            get
            {
                var productKey = new StringBuilder(100);
                var result = _copyMinderWrapper.GetProductKeyA(productKey);
                return result == ErrorCodes.NoError ? productKey.ToString() : $"Error Code: {result}";
            }
        }

        public override bool IsTrial
        {
            get
            {
                var result = 0;
                // The DLL reports 0 for a non-trial copy, so any other value counts as trial. A
                // failing call yields false.
                return _copyMinderWrapper.IsItTrial(ref result) == ErrorCodes.NoError && result != (int)CopyMinderWrapper.TrialResultCodes.NotTrialVersion;
            }
        }

        public override bool CanExpire
        {
            get
            {
                int result = 0;
                // True when the call fails or when the DLL gives any value of 0 or more; false
                // only for a successful call that returns a negative value, such as the -1 that
                // ExpiryDate treats as no expiry.
                return _copyMinderWrapper.GetExpiryDate(ref result) != ErrorCodes.NoError || result > -1;
            }
        }

        public override DateTime ExpiryDate
        {
            get
            {
                var result = 0;
                // The DLL returns seconds since the Unix epoch. For example, 86400 becomes 2 Jan
                // 1970 00:00 UTC, shown in local time, because ToLocalTime treats the
                // unspecified-kind epoch as UTC.
                if (_copyMinderWrapper.GetExpiryDate(ref result) == ErrorCodes.NoError)
                {
                    if (result == -1)
                    {
                        return Never;
                    }

                    var xmlTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    xmlTime = xmlTime.AddSeconds(result).ToLocalTime();
                    return xmlTime;
                }

                // Falling back to yesterday makes HasExpired true whenever the expiry date cannot
                // be read.
                return DateTime.Today.AddDays(-1); // invalid time
            }
        }

        /// <summary>
        /// Each read calls the DLL again through ExpiryDate and compares the result with the
        /// current local time.
        /// </summary>
        public override bool HasExpired => ExpiryDate < DateTime.Now;

        public override bool HasWebAccess => true;

        public override DateTime NextWebAccess
        {
            get
            {
                int result = 0;
                if (_copyMinderWrapper.GetNextWebAccess(ref result) == ErrorCodes.NoError)
                {
                    // Unlike ExpiryDate, zero is also treated as no scheduled web access, not as
                    // the epoch itself.
                    if (result <= 0)
                    {
                        return Never;
                    }

                    DateTime xmlTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    xmlTime = xmlTime.AddSeconds(result).ToLocalTime();
                    return xmlTime;
                }

                return DateTime.Today.AddDays(-1); // invalid time
            }
        }

        public override string StatusMessage
        {
            get
            {
                // Maps only the codes the UI has texts for. The value reflects the last
                // CheckLicence call, and after a passing check that is GetDid's result.
                switch (_lastErrorCode)
                {
                    case ErrorCodes.NoError:
                        return Resources.Licence_Status_NoError;

                    case ErrorCodes.NotAnErrorCode:
                        return Resources.Licence_Status_NoLicence;

                    case ErrorCodes.DotCmFileNotFound:
                        return Resources.Licence_Status_DotDmFileNotFound;

                    case ErrorCodes.ProgramInstalledTooManyTimes:
                        return Resources.Licence_Status_TooManyInstallations;

                    case ErrorCodes.LicenceExpired:
                        return Resources.Licence_Status_Expired;

                    case ErrorCodes.ProductKeyNotEntered:
                        return Resources.Licence_Status_ProductKeyNotEntered;

                    case ErrorCodes.ProgramNotProtected:
                        return Resources.Licence_Status_ProgramNotProtected;

                    default:
                        // Undefined codes are formatted as their number, so a DLL result of 100
                        // shows as "100" in the error-number text.
                        return string.Format(Resources.Licence_Status_ErrorNumber, _lastErrorCode);
                }
            }
        }

        public override uint Features
        {
            get
            {
                var services = 0;
                if (_copyMinderWrapper.GetFeatures(ref services) == ErrorCodes.NoError)
                {
                    // The signed mask is reinterpreted bit for bit, so -1 becomes 0xFFFFFFFF, with
                    // every feature bit set.
                    return (uint)services;
                }

                // A failed query reports no features rather than throwing.
                return 0;
            }
        }

        #region "Properties & Methods"

        /// <summary>
        /// The three message keys are written as "No" only when absent or empty, so values already
        /// in the file are kept.
        /// </summary>
        private void CreateIniFile(string iniFilePath)
        {
            var iniFile = new IniFile(iniFilePath);

            if (iniFile.ReadValue(IniSectionMessages, IniMsgShowNetworkProgress).Length <= 0)
            {
                iniFile.WriteValue(IniSectionMessages, IniMsgShowNetworkProgress, "No");
            }

            if (iniFile.ReadValue(IniSectionMessages, IniMsgShowWebCheck).Length <= 0)
            {
                iniFile.WriteValue(IniSectionMessages, IniMsgShowWebCheck, "No");
            }

            if (iniFile.ReadValue(IniSectionMessages, IniMsgShowWebProgress).Length <= 0)
            {
                iniFile.WriteValue(IniSectionMessages, IniMsgShowWebProgress, "No");
            }

            // The network-client key is forced to "No" on every construction unless it already
            // says "No" in any letter case: "yes" or a missing key is overwritten, while "NO" is
            // left alone.
            if (!iniFile.ReadValue(IniSectionMain, IniMainShowNetworkClient).Equals("No", StringComparison.OrdinalIgnoreCase))
            {
                iniFile.WriteValue(IniSectionMain, IniMainShowNetworkClient, "No");
            }
        }

        /// <summary>
        /// Must produce the same value as the DLL's algorithm for CheckLicence to pass, and it
        /// needs at least four elements. For 2, 3, 4, 5 the product is 24, then 24 % 5 = 4, 4 * 2 =
        /// 8, and 8 ^ 5 = 13. In the default unchecked context the multiplication wraps on
        /// overflow, and a negative product gives a negative remainder. A fourth value of zero
        /// throws DivideByZeroException.
        /// </summary>
        private int RunAlg1Locally(int[] algVars)
        {
            var first = algVars[0];
            var second = algVars[1];
            var third = algVars[2];
            var fourth = algVars[3];

            return ((first * second * third) % fourth * first) ^ fourth;
        }

        #endregion "Properties & Methods"

        #region "Support classes"

        /// <summary>
        /// Chooses the DLL by process bitness: a 4-byte IntPtr loads the root cm.dll, and any other
        /// size loads the x64 copy.
        /// </summary>
        private class CopyMinderWrapper : NativeDllWrapper
        {
            public const string DLL_NAME_32_BIT = @"\cm.dll";
            public const string DLL_NAME_64_BIT = @"\x64\cm.dll";

            public CopyMinderWrapper(string pathToDllDirectory) : base(pathToDllDirectory + (IntPtr.Size == 4 ? DLL_NAME_32_BIT : DLL_NAME_64_BIT))
            {
            }

            /// <summary>
            /// Each delegate mirrors one DLL export and must match its StdCall convention and
            /// parameter list. The StringBuilder parameters are output buffers whose capacity the
            /// caller sets.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_CheckProtection(int options);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_CheckProtectionWithAlgorithm(int options, int numAlgVars, int[] algVars, ref int algResult);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_EndNetworkUser();

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_EndNetworkUserID(int netUserID);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetDid(StringBuilder did);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetExpiryDate(ref int expiryDate);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetExtendedError(StringBuilder extendedError);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetFeatures(ref int features);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetLastSuccess(ref int lastSuccess);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetLocalExecsLeft(ref int localExecsLeft);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetMaxNetUsers(ref int maxNetUsers);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetNetworkUserID(ref int netUserID);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetNextWebAccess(ref int nextWebAccess);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetProductCode(StringBuilder prodcode);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetProductKeyA(StringBuilder prodkey);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_GetWebExecsLeft(ref int webExecsLeft);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_IsItTrial(ref int isTrial);

            /// <summary>
            /// The byte array is passed as a pointer to its first element, and the counts and flags
            /// travel alongside it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_SDA_Read([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int offset, int numBytesToRead, ref int numBytesRead, int flags);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate ErrorCodes CM_SDA_Write([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int offset, int numBytesToWrite, ref int numBytesWritten, int flags);

            // Methods
            public CM_CheckProtection CheckProtection;
            /// <summary>
            /// Null until LoadMethods binds them and again after FreeMethods, so calls through them
            /// in that state throw NullReferenceException.
            /// </summary>
            public CM_CheckProtectionWithAlgorithm CheckProtectionWithAlgorithm;
            public CM_GetDid GetDid;
            public CM_GetExpiryDate GetExpiryDate;
            public CM_GetExtendedError GetExtendedError;
            public CM_GetFeatures GetFeatures;
            public CM_GetLastSuccess GetLastSuccess;
            public CM_GetLocalExecsLeft GetLocalExecsLeft;
            public CM_GetMaxNetUsers GetMaxNetUsers;
            public CM_GetNextWebAccess GetNextWebAccess;
            public CM_GetProductCode GetProductCode;
            public CM_GetProductKeyA GetProductKeyA;
            public CM_GetWebExecsLeft GetWebExecsLeft;
            public CM_IsItTrial IsItTrial;
            public CM_EndNetworkUser EndNetworkUser;
            public CM_GetNetworkUserID GetNetworkUserId;
            public CM_EndNetworkUserID EndNetworkUserId;
            public CM_SDA_Read SdaRead;
            public CM_SDA_Write SdaWrite;

            /// <summary>
            /// Raw option values passed to CheckProtection and CheckProtectionWithAlgorithm by
            /// CreateLicence and CheckLicence.
            /// </summary>
            public const int CheckProtection_Silent = 14;
            public const int CheckProtection_SilentForceUpdate = 15;

            public const int CheckProtection_CreateLicence = 9;

            public enum TrialResultCodes
            {
                /// <summary>
                /// IsTrial compares the DLL's output against this value.
                /// </summary>
                NotTrialVersion = 0
            };

            public enum SDAReadFlags
            {
                GetSDASize = 1
            };

            /// <summary>
            /// Binds each field by looking up the export of the same name through the base class's
            /// GetDelegate.
            /// </summary>
            public override void LoadMethods(IntPtr dllPointer)
            {
                CheckProtection = (CM_CheckProtection)GetDelegate(dllPointer, "CM_CheckProtection", typeof(CM_CheckProtection));
                CheckProtectionWithAlgorithm = (CM_CheckProtectionWithAlgorithm)GetDelegate(dllPointer, "CM_CheckProtectionWithAlgorithm", typeof(CM_CheckProtectionWithAlgorithm));
                GetDid = (CM_GetDid)GetDelegate(dllPointer, "CM_GetDid", typeof(CM_GetDid));
                GetExpiryDate = (CM_GetExpiryDate)GetDelegate(dllPointer, "CM_GetExpiryDate", typeof(CM_GetExpiryDate));
                GetExtendedError = (CM_GetExtendedError)GetDelegate(dllPointer, "CM_GetExtendedError", typeof(CM_GetExtendedError));
                GetFeatures = (CM_GetFeatures)GetDelegate(dllPointer, "CM_GetFeatures", typeof(CM_GetFeatures));
                GetLastSuccess = (CM_GetLastSuccess)GetDelegate(dllPointer, "CM_GetLastSuccess", typeof(CM_GetLastSuccess));
                GetLocalExecsLeft = (CM_GetLocalExecsLeft)GetDelegate(dllPointer, "CM_GetLocalExecsLeft", typeof(CM_GetLocalExecsLeft));
                GetMaxNetUsers = (CM_GetMaxNetUsers)GetDelegate(dllPointer, "CM_GetMaxNetUsers", typeof(CM_GetMaxNetUsers));
                GetNextWebAccess = (CM_GetNextWebAccess)GetDelegate(dllPointer, "CM_GetNextWebAccess", typeof(CM_GetNextWebAccess));
                GetProductCode = (CM_GetProductCode)GetDelegate(dllPointer, "CM_GetProductCode", typeof(CM_GetProductCode));
                GetProductKeyA = (CM_GetProductKeyA)GetDelegate(dllPointer, "CM_GetProductKeyA", typeof(CM_GetProductKeyA));
                GetNextWebAccess = (CM_GetNextWebAccess)GetDelegate(dllPointer, "CM_GetNextWebAccess", typeof(CM_GetNextWebAccess));
                GetWebExecsLeft = (CM_GetWebExecsLeft)GetDelegate(dllPointer, "CM_GetWebExecsLeft", typeof(CM_GetWebExecsLeft));
                IsItTrial = (CM_IsItTrial)GetDelegate(dllPointer, "CM_IsItTrial", typeof(CM_IsItTrial));
                EndNetworkUser = (CM_EndNetworkUser)GetDelegate(dllPointer, "CM_EndNetworkUser", typeof(CM_EndNetworkUser));
                GetNetworkUserId = (CM_GetNetworkUserID)GetDelegate(dllPointer, "CM_GetNetworkUserID", typeof(CM_GetNetworkUserID));
                EndNetworkUserId = (CM_EndNetworkUserID)GetDelegate(dllPointer, "CM_EndNetworkUserID", typeof(CM_EndNetworkUserID));
                SdaRead = (CM_SDA_Read)GetDelegate(dllPointer, "CM_SDA_Read", typeof(CM_SDA_Read));
                SdaWrite = (CM_SDA_Write)GetDelegate(dllPointer, "CM_SDA_Write", typeof(CM_SDA_Write));
            }

            /// <summary>
            /// Clears every delegate so nothing calls into the DLL through this wrapper after it is
            /// released.
            /// </summary>
            public override void FreeMethods()
            {
                CheckProtection = null;
                CheckProtectionWithAlgorithm = null;
                GetDid = null;
                GetExpiryDate = null;
                GetExtendedError = null;
                GetFeatures = null;
                GetLastSuccess = null;
                GetLocalExecsLeft = null;
                GetMaxNetUsers = null;
                GetNextWebAccess = null;
                GetProductCode = null;
                GetProductKeyA = null;
                GetNextWebAccess = null;
                GetWebExecsLeft = null;
                IsItTrial = null;
                EndNetworkUser = null;
                GetNetworkUserId = null;
                EndNetworkUserId = null;
                SdaRead = null;
                SdaWrite = null;
            }
        }

        /// <summary>
        /// NotAnErrorCode is what this class itself sets for "no check made" or "no product key".
        /// Because the enum is int-based, codes not listed here still round-trip, and StatusMessage
        /// shows them by number.
        /// </summary>
        public enum ErrorCodes
        {
            NotAnErrorCode = -1,
            NoError = 0,
            DotCmFileNotFound = 81,
            ProgramNotProtected = 88,
            ProductKeyNotEntered = 546,
            ProgramInstalledTooManyTimes = 739,
            LicenceExpired = 758
        }

        /// <summary>
        /// Bit values that combine with |, for example ForceWebAccess | NoExpiryCheck gives 5.
        /// </summary>
        [Flags]
        public enum CheckProtectionOptions
        {
            CopyMinderDefault = 0,

            ForceWebAccess = 0x00000001,
            NoExecCheck = 0x000000002,
            NoExpiryCheck = 0x000000004,
            NoNewNetUser = 0x000000008,
        }

        #endregion

    }
}
