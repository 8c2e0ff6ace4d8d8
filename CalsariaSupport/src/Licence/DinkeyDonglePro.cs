/*
 * Checks a licence against a hardware protection key by calling the vendor's native library
 * through a shared request structure (DRIS). Every public property funnels through ProtCheck,
 * which fills the structure, calls the library and then compares the product code, vendor serial
 * and return code; CheckLicence uses ProtCheckWithAlg instead, which also sends random inputs and
 * compares the library's algorithm answer with a local formula. Both checks store their result in
 * one short-lived cache, and while that cache is fresh they return the stored code without calling
 * the library. The single DRIS instance is reused on every call, so properties read whatever
 * values the last real call wrote into it.
 */
using System.Windows.Forms;

#pragma warning disable 1591, StyleCop_Documentation

namespace Calsaria.Support.Licence
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using IO;


    /// <summary>
    ///     Licence backed by a Dinkey Pro dongle, accessed through the native Dinkey DLL.
    /// </summary>
    public class DinkeyDonglePro : LicenceBase
    {
        /// <summary>
        /// Public serial value for callers; the checks compare the dongle's sdsn with the value
        /// passed to the constructor, not with this constant.
        /// </summary>
        public const int CalsariaSDSN = 11070;
        public const string LicenceName_DynamII = "DynamII";
        public const string LicenceName_Wynsert = "WYNSERT";
        public const string LicenceName_CalsariaSolid = "WYLERSPEC";
        public const string ProductCode_DynamII = "DYNAM_II";
        /// <summary>
        /// A dongle with this product code is accepted by both checks in addition to the product
        /// code passed to the constructor.
        /// </summary>
        public const string ProductCode_CalsariaMultiDongle = "WYLERSFT";
        /// <summary>
        /// Value the dongle reports in an expiry date part when that part has no limit; CanExpire
        /// treats any such part as "never expires".
        /// </summary>
        private const int DrisNoLimit = -1;
        private readonly DinkeyDongleProWrapper _dinkeyDongleProWrapper;
        private readonly DRIS _dris;
        private readonly int _sdsn;
        private readonly string _productCode;
        private readonly string _licencename;
        /// <summary>
        /// Source of the random algorithm inputs, backed by a cryptographic generator instead of a
        /// seeded sequence.
        /// </summary>
        private readonly Random _random;
        /// <summary>
        /// Always true once constructed, so every request sets USE_ALT_LICENCE_NAME and sends the
        /// licence name.
        /// </summary>
        private bool _checkLicenceName;
        /// <summary>
        /// Result cache shared by ProtCheck and ProtCheckWithAlg: for 200 ms after a native call,
        /// either method returns the last stored code, even if the other method stored it.
        /// </summary>
        private ProtectionCheckSkipHelper _protCheckSkipHelper = new ProtectionCheckSkipHelper(TimeSpan.FromMilliseconds(200));

        /// <summary>
        /// Initializes a new instance of the <see cref="DinkeyDonglePro"/> class.
        /// </summary>
        /// <param name="licenceDllPath"></param>
        /// <param name="applicationName"></param>
        /// <param name="sdsn"></param>
        /// <param name="productCode"></param>
        /// <param name="licenceName"></param>
        /// <param name="debug"></param>
        public DinkeyDonglePro(
            string licenceDllPath,
            string applicationName,
            int sdsn,
            string productCode,
            string licenceName,
            bool debug = false
        ) : base(licenceDllPath, applicationName)
        {
            // The debug flag selects which native library file is loaded from the directory. Without
            // that library no dongle can be reached: the wrapper stays null and every check reports
            // NO_DONGLES_DETECTED.
            try
            {
                _dinkeyDongleProWrapper = new DinkeyDongleProWrapper(licenceDllPath, debug);
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is DllNotFoundException)
            {
                _dinkeyDongleProWrapper = null;
            }
            _dris = new DRIS();
            _sdsn = sdsn;
            _productCode = productCode;
            _licencename = licenceName;
            // DRIS is built after the wrapper; its constructor fills the whole structure with
            // random bytes before the header is set.
            _random = new CryptoRandom();
            _checkLicenceName = true;
        }

        /// <summary>
        /// Returns whether the dongle is detected or not.
        /// </summary>
        public bool DongleDetected
        {
            // Any other result, including product code, serial or expiry failures, still counts as
            // a detected dongle.
            get { return ProtCheck() != ErrorCodes.NO_DONGLES_DETECTED; }
        }

        /// <inheritdoc />
        public override bool HasValidProductCode
        {
            // Needs both a clean check and a non-empty product code read back from the structure.
            get { return ProtCheck() == ErrorCodes.NO_ERROR && _dris.prodcode.Length > 0; }
        }

        /// <inheritdoc />
        public override string ProductCode
        {
            get
            {
                // Only these three results give "-"; other failures still return the product code
                // the last call left in the structure.
                ErrorCodes code = ProtCheck();
                if (code == ErrorCodes.NO_DONGLES_DETECTED ||
                    code == ErrorCodes.CANNOT_FIND_LICENCE ||
                    code == ErrorCodes.UNEXPECTED_RUNTIME_CODE)
                    return "-";
                return _dris.prodcode;
            }
        }

        /// <inheritdoc />
        public override bool HasValidProductKey
        {
            get { return ProtCheck() == ErrorCodes.NO_ERROR; }
        }

        /// <inheritdoc />
        /// <returns>dongle number</returns>
        public override string ProductKey
        {
            get
            {
                // The result is ignored, so the number comes from the last native call even when
                // that check failed; ProtCheck zeroes dongle_number before each real call.
                ProtCheck();
                return _dris.dongle_number.ToString();
            }
        }

        /// <inheritdoc />
        public override bool CanExpire
        {
            get
            {
                // Example: a dongle reporting exp_year 2030, exp_month 6, exp_day 1 gives true,
                // while -1 in any of the three parts gives false.
                ErrorCodes code = ProtCheck();
                if (code == ErrorCodes.NO_DONGLES_DETECTED ||
                    code == ErrorCodes.CANNOT_FIND_LICENCE ||
                    code == ErrorCodes.UNEXPECTED_RUNTIME_CODE)
                    return false;
                return _dris.exp_year != DrisNoLimit &&
                       _dris.exp_month != DrisNoLimit &&
                       _dris.exp_day != DrisNoLimit;
            }
        }

        /// <inheritdoc />
        public override DateTime ExpiryDate
        {
            get
            {
                // CanExpire has already run a check, so the ProtCheck below usually returns the
                // cached code from inside the 200 ms window.
                if (!CanExpire)
                    return Never;

                ErrorCodes code = ProtCheck();
                if (code == ErrorCodes.NO_DONGLES_DETECTED ||
                    code == ErrorCodes.CANNOT_FIND_LICENCE ||
                    code == ErrorCodes.UNEXPECTED_RUNTIME_CODE)
                    return new DateTime(0);
                // Throws ArgumentOutOfRangeException if the stored parts don't form a valid
                // calendar date.
                return new DateTime(_dris.exp_year, _dris.exp_month, _dris.exp_day);
            }
        }

        /// <inheritdoc />
        public override bool HasExpired
        {
            // Non-expiring licences return Never (DateTime.MaxValue), so they never count as
            // expired; DateTime(0) always counts as expired.
            get { return ExpiryDate < DateTime.Now; }
        }

        /// <inheritdoc />
        public override bool HasWebAccess
        {
            get { return false; }
        }

        /// <inheritdoc />
        public override DateTime NextWebAccess
        {
            get { return Never; }
        }

        /// <inheritdoc />
        public override bool IsTrial
        {
            get { return false; }
        }

        /// <inheritdoc />
        public override string StatusMessage
        {
            get
            {
                // Example: 401 gives the no-dongle text with the application name; 403 gives the
                // wrong-dongle text followed by " 403"; PRODUCT_CODE_INVALID falls to the default
                // branch, where the enum formats by its name and is followed by " -4".
                ErrorCodes code = ProtCheck();
                switch (code)
                {
                    case ErrorCodes.NO_ERROR:
                        return Properties.Resources.Licence_Status_NoError;
                    case ErrorCodes.NO_DONGLES_DETECTED:
                        return string.Format(Properties.Resources.Licence_Dinkey_NoDongle, _applicationName);
                    case ErrorCodes.WRONG_TYPE_OF_DONGLE:
                    case ErrorCodes.WRONG_DONGLE_MODEL:
                    case ErrorCodes.UNEXPECTED_RUNTIME_CODE:
                        return string.Format(Properties.Resources.Licence_Dinkey_WrongDongle, _applicationName) + " " +
                               (int)code;
                    default:
                        return string.Format(Properties.Resources.Licence_Status_ErrorNumber, code) + " " + (int)code;
                }
            }
        }

        /// <inheritdoc />
        public override uint Features
        {
            get
            {
                ProtCheck();
                return _dris.features;
            }
        }

        /// <inheritdoc />
        public override bool CheckLicence(bool silent, bool forceUpdate)
        {
            // Only the algorithm check decides the result; the silent and forceUpdate arguments
            // are not read.
            ErrorCodes errCode = ProtCheckWithAlg();
            if (errCode == ErrorCodes.NO_ERROR)
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public override bool CanCreateLicence
        {
            get { return false; }
        }

        /// <inheritdoc />
        public override bool CreateLicence()
        {
            return true;
        }

        /// <summary>
        /// Plain presence check: it calls the library, then checks the product code, the serial (a
        /// mismatch gives GENERIC_ERROR) and the structure's ret_code, in that order. Every path
        /// stores its result in the cache before returning.
        /// </summary>
        private ErrorCodes ProtCheck()
        {
            // Inside the cache window the structure is not touched, so it still holds the last
            // call's output.
            if (_protCheckSkipHelper.Skip)
                return _protCheckSkipHelper.ErrorCode();

            // Set before each call from the marshalled layout, so the native side receives the
            // structure's byte length.
            _dris.size = Marshal.SizeOf(_dris);
            _dris.function = (int)FunctionParameter.PROTECTION_CHECK;
            // The setter copies the name into the fixed 256-byte buffer with a terminating zero.
            _dris.alt_licence_name = _licencename;
            _dris.flags = _checkLicenceName ? (int)Flags.USE_ALT_LICENCE_NAME : (int)Flags.NoFlag;
            _dris.dongle_number = 0;
            // The structure is passed by pointer and marked In/Out, so the library's output fields
            // are copied back into _dris.
            int retcode = CallProtCheck();
            // The cache window starts only after a real native call; the first call always runs,
            // because the last check time starts at DateTime.MinValue.
            _protCheckSkipHelper.ResetTimeout();
            if (retcode != (int)ErrorCodes.NO_ERROR)
                return _protCheckSkipHelper.ErrorCode((ErrorCodes)retcode);

            // Example: with "DYNAM_II" passed to the constructor, a dongle reporting "DYNAM_II" or
            // "WYLERSFT" passes, and any other code gives PRODUCT_CODE_INVALID.
            if (_dris.prodcode != _productCode &&
                _dris.prodcode != ProductCode_CalsariaMultiDongle)
                return _protCheckSkipHelper.ErrorCode(ErrorCodes.PRODUCT_CODE_INVALID);

            if (_dris.sdsn != _sdsn)
                return _protCheckSkipHelper.ErrorCode(ErrorCodes.GENERIC_ERROR);

            // Even when the call's return value is zero, a non-zero ret_code in the structure
            // still fails the check.
            return _dris.ret_code != (int)ErrorCodes.NO_ERROR
                ? _protCheckSkipHelper.ErrorCode(ErrorCodes.GENERIC_ERROR)
                : _protCheckSkipHelper.ErrorCode(ErrorCodes.NO_ERROR);
        }

        /// <summary>
        /// Challenge-response check: it fills the eight algorithm inputs with fresh random non-zero
        /// values, runs algorithm 1 through the library, checks the serial (a mismatch gives
        /// SDSN_INVALID), product code and ret_code, and finally compares alg_answer with
        /// ProtectionAlgorithm on the same inputs.
        /// </summary>
        private ErrorCodes ProtCheckWithAlg()
        {
            if (_protCheckSkipHelper.Skip)
                return _protCheckSkipHelper.ErrorCode();

            _dris.size = Marshal.SizeOf(_dris);
            _dris.function = (int)FunctionParameter.EXECUTE_ALGORITHM;
            _dris.alt_licence_name = _licencename;
            _dris.flags = _checkLicenceName ? (int)Flags.USE_ALT_LICENCE_NAME : (int)Flags.NoFlag;
            _dris.alg_number = 1;
            // Each input is redrawn until non-zero; a zero d or e would make the local formula
            // divide by zero or take a remainder by zero.
            do
                _dris.var_a = _random.Next();
            while (_dris.var_a == 0);

            do
                _dris.var_b = _random.Next();
            while (_dris.var_b == 0);

            do
                _dris.var_c = _random.Next();
            while (_dris.var_c == 0);

            do
                _dris.var_d = _random.Next();
            while (_dris.var_d == 0);

            do
                _dris.var_e = _random.Next();
            while (_dris.var_e == 0);

            do
                _dris.var_f = _random.Next();
            while (_dris.var_f == 0);

            do
                _dris.var_g = _random.Next();
            while (_dris.var_g == 0);

            do
                _dris.var_h = _random.Next();
            while (_dris.var_h == 0);

            // The same native entry point is used; the function field set above selects algorithm
            // execution rather than a protection check.
            int retcode = CallProtCheck();
            _protCheckSkipHelper.ResetTimeout();
            if (retcode != (int)ErrorCodes.NO_ERROR)
                return _protCheckSkipHelper.ErrorCode((ErrorCodes)retcode);

            // The serial is checked before the product code here, the reverse of ProtCheck's
            // order, so a dongle that fails both reports SDSN_INVALID.
            if (_dris.sdsn != _sdsn)
                return _protCheckSkipHelper.ErrorCode(ErrorCodes.SDSN_INVALID);

            if (_dris.prodcode != _productCode &&
                _dris.prodcode != ProductCode_CalsariaMultiDongle)
                return _protCheckSkipHelper.ErrorCode(ErrorCodes.PRODUCT_CODE_INVALID);

            if (_dris.ret_code != (int)ErrorCodes.NO_ERROR)
                return _protCheckSkipHelper.ErrorCode(ErrorCodes.GENERIC_ERROR);

            // The inputs are read back from the structure after the call, so the formula uses
            // whatever values the call left there.
            if (ProtectionAlgorithm(_dris.var_a, _dris.var_b, _dris.var_c, _dris.var_d,
                    _dris.var_e, _dris.var_f, _dris.var_g, _dris.var_h) != _dris.alg_answer)
                return _protCheckSkipHelper.ErrorCode(ErrorCodes.ALGORITHM_RESULT_INVALID);

            return _protCheckSkipHelper.ErrorCode(ErrorCodes.NO_ERROR);
        }

        /// <summary>
        /// Calls the native library; without it there is no dongle.
        /// </summary>
        private int CallProtCheck()
        {
            return _dinkeyDongleProWrapper?.ProtCheck == null
                ? (int)ErrorCodes.NO_DONGLES_DETECTED
                : _dinkeyDongleProWrapper.ProtCheck(_dris, null);
        }

        /// <summary>
        /// Example: a=3, b=5, c=4, d=2, e=7, h=1 gives ((8*4)/2)=16, 16%7=2, 2^1=3. In the default
        /// unchecked context the sum and product wrap on overflow, so large random inputs still
        /// produce a value; f and g don't take part in the result.
        /// </summary>
        private static int ProtectionAlgorithm(int a, int b, int c, int d, int e, int f, int g, int h)
        {
            return (((a + b) * c / d) % e) ^ h;
        }

        /// <summary>
        /// Random subclass whose Next and NextBytes draw bytes from a cryptographic generator; no
        /// other overloads are overridden.
        /// </summary>
        private sealed class CryptoRandom : Random
        {
            private readonly RandomNumberGenerator _rng = RandomNumberGenerator.Create();

            public override int Next()
            {
                byte[] buffer = new byte[4];
                _rng.GetBytes(buffer);
                // Masking clears the sign bit, so the result ranges from 0 to int.MaxValue
                // inclusive; example: bytes FF FF FF FF give -1, which masks to int.MaxValue.
                return BitConverter.ToInt32(buffer, 0) & int.MaxValue;
            }

            public override void NextBytes(byte[] buffer)
            {
                _rng.GetBytes(buffer);
            }
        }

        /// <summary>
        /// Time-based result cache: Skip reports whether the last native call is younger than the
        /// timeout, and ErrorCode(code) both stores and returns a result so callers can cache it in
        /// one step.
        /// </summary>
        private class ProtectionCheckSkipHelper
        {
            private readonly TimeSpan SkipProtectionCheckTimeout;
            private ErrorCodes _lastProtectionCheckErrorCode;
            private DateTime _lastProtectionCheckTime = DateTime.MinValue;

            public ProtectionCheckSkipHelper(TimeSpan skipTime)
            {
                SkipProtectionCheckTimeout = skipTime;
            }

            /// <summary>
            /// Uses local time, so a clock change can lengthen or shorten the window.
            /// </summary>
            public bool Skip => DateTime.Now < _lastProtectionCheckTime + SkipProtectionCheckTimeout;

            public void ResetTimeout()
            {
                _lastProtectionCheckTime = DateTime.Now;
            }

            public ErrorCodes ErrorCode()
            {
                return _lastProtectionCheckErrorCode;
            }

            /// <summary>
            /// Storing and returning in one call lets every return path in the checks update the
            /// cache.
            /// </summary>
            public ErrorCodes ErrorCode(ErrorCodes newErrorCode)
            {
                _lastProtectionCheckErrorCode = newErrorCode;
                return _lastProtectionCheckErrorCode;
            }
        }

        /// <summary>
        /// Binds the native library's exported functions to delegates; the delegates stay null
        /// until LoadMethods runs and are reset by FreeMethods.
        /// </summary>
        private class DinkeyDongleProWrapper : NativeDllWrapper
        {
            public const string DLL_NAME_64_BIT = @"\dpwin64.dll";
            public const string DLL_NAME_64_BIT_DEBUG = @"\dpwin64debug.dll";

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate int DDGetNetUserList(string licence_name, out int num_net_users, byte[] nu_info_bytes,
                int num_info_structs, out int extended_error);

            /// <summary>
            /// The structure is marshalled as a pointer to its sequential, one-byte-packed layout
            /// and copied back after the call.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate int DDProtCheck([In] [Out] [MarshalAs(UnmanagedType.LPStruct)] DRIS dris, byte[] data);

            public DDProtCheck ProtCheck;
            public DDGetNetUserList GetNetUserList;

            /// <summary>
            /// The file name starts with a backslash, so the directory must not end in a separator;
            /// example: "lib" plus "\dpwin64.dll" gives "lib\dpwin64.dll".
            /// </summary>
            public DinkeyDongleProWrapper(string pathToDllDirectory, bool debug) : base(pathToDllDirectory +
                (debug ? DLL_NAME_64_BIT_DEBUG : DLL_NAME_64_BIT))
            {
            }

            /// <summary>
            /// Looks up the two exports by name in the loaded library.
            /// </summary>
            public override void LoadMethods(IntPtr dllPointer)
            {
                ProtCheck = (DDProtCheck)GetDelegate(dllPointer, "DDProtCheck", typeof(DDProtCheck));

                GetNetUserList = (DDGetNetUserList)GetDelegate(dllPointer, "DDGetNetUserList",
                    typeof(DDGetNetUserList));
            }

            /// <summary>
            /// Clears the delegates so no call goes through a library that is no longer loaded.
            /// </summary>
            public override void FreeMethods()
            {
                ProtCheck = null;
                GetNetUserList = null;
            }
        }

        #region BodgesDris

        /// <summary>
        ///     Data Request Information Structure. Details of the structures to be completed and passed to the dinkey DLL are
        ///     found here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public class DRIS
        {
            /// <summary>
            /// Return code shown as "Software Key has expired" by DisplayError; it has no entry in
            /// ErrorCodes.
            /// </summary>
            private const int SoftwareKeyExpired = 922;

            // Used by all functions
            public byte header1, header2, header3, header4;
            /// <summary>
            /// Field order and types mirror the native layout; because Pack is 1 and the layout is
            /// sequential, adding, removing or reordering fields changes the bytes the library
            /// reads.
            /// </summary>
            public int size;
            public int seed1;
            public int seed2;
            public int function;
            public int flags;

            // Protection check parameters
            public uint execs_decrement;

            // Write/Read Algorithm / Data Crypt parameters
            public int data_crypt_key_num;
            public int rw_offset;
            public int rw_length;

            // Encrypt/Decrypt User Data
            public IntPtr DoNotUse;

            // Alt Licence Flag
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            private byte[] _alt_licence_name;

            /// <summary>
            /// Write-only: each character is cut to its low byte, so characters above 0xFF lose
            /// their high byte. Names of up to 255 characters fit together with the terminating
            /// zero, and a null value writes just the zero.
            /// </summary>
            public string alt_licence_name
            {
                set
                {
                    StringBuilder sb = new StringBuilder(value, 256);
                    int i;
                    for (i = 0; i < sb.Length; i++)
                        _alt_licence_name[i] = (byte)sb[i];
                    // The terminating zero is needed because the library reads the buffer as a
                    // zero-terminated string.
                    _alt_licence_name[i] = 0;
                }
            }

            // Alg parameters
            public int var_a;
            public int var_b;
            public int var_c;
            public int var_d;
            public int var_e;
            public int var_f;
            public int var_g;
            public int var_h;
            public int alg_number;

            // Returned by all functions
            public int ret_code;
            public int ext_err;
            public int type;
            public int model;
            public int sdsn;

            // Returned by protection check
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            private byte[] _prodcode;

            public uint dongle_number;
            public int update_number;
            public uint data_area_size;
            public int max_alg_num;
            public int execs;
            public int exp_day;
            public int exp_month;
            public int exp_year;
            public uint features;

            public int net_users;

            // Returned by Algorithms
            public int alg_answer;

            // returned by DinkeyProExMem only
            public uint fd_capacity;

            // Returned by Protection Check, ignored if DINKEY_FD not installed
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            private byte[] _fd_drive;

            /// <summary>
            /// Reads bytes up to the first zero, or all 128 if none is zero, and widens each byte
            /// to a char.
            /// </summary>
            public string fd_drive
            {
                get
                {
                    StringBuilder sb = new StringBuilder(128);
                    foreach (byte b in _fd_drive)
                    {
                        if (b == 0) return sb.ToString();
                        sb.Append((char)b);
                    }

                    return sb.ToString();
                }
            }

            // For SWKey
            public int swkey_type;
            public int swkey_exp_day;
            public int swkey_exp_month;
            public int swkey_exp_year;

            /// <summary>
            /// Example: bytes "DYNAM_II" followed by a zero give "DYNAM_II"; a buffer with no zero
            /// gives all 12 characters.
            /// </summary>
            public string prodcode
            {
                get
                {
                    StringBuilder sb = new StringBuilder(12);
                    foreach (byte b in _prodcode)
                    {
                        if (b == 0) return sb.ToString();
                        sb.Append((char)b);
                    }

                    return sb.ToString();
                }
            }

            /// <summary>
            /// Writes value in little-endian order; example: 0x01020304 writes 04, 03, 02, 01 at
            /// offset through offset+3.
            /// </summary>
            public void Set4Bytes(byte[] data, int offset, int value)
            {
                data[offset] = (byte)(value & 0xff);
                data[offset + 1] = (byte)((value >> 8) & 0xff);
                data[offset + 2] = (byte)((value >> 16) & 0xff);
                data[offset + 3] = (byte)((value >> 24) & 0xff);
            }

            /// <summary>
            /// data must be at least Marshal.SizeOf(dris) bytes; the array is pinned so its address
            /// can't move while the structure is written into it.
            /// </summary>
            public void DrisToByteArray(DRIS dris, byte[] data)
            {
                GCHandle gch = GCHandle.Alloc(data, GCHandleType.Pinned);
                Marshal.StructureToPtr(dris, gch.AddrOfPinnedObject(), false);
                gch.Free();
            }

            /// <summary>
            /// Overwrites every marshalled field of dris, including the private byte arrays, from
            /// the pinned bytes.
            /// </summary>
            public void ByteArrayToDris(byte[] data, DRIS dris)
            {
                GCHandle gch = GCHandle.Alloc(data, GCHandleType.Pinned);
                Marshal.PtrToStructure(gch.AddrOfPinnedObject(), dris);
                gch.Free();
            }

            /// <summary>
            /// Filling every field from random bytes leaves no predictable content in unused
            /// fields. PtrToStructure also creates the fixed-size byte arrays that the string
            /// accessors index into.
            /// </summary>
            public DRIS()
            {
                Random random = new CryptoRandom();
                byte[] data = new byte[Marshal.SizeOf(this)];
                random.NextBytes(data);
                ByteArrayToDris(data, this);
                // The header is written after the random fill, so it isn't overwritten.
                header1 = (byte)'D';
                header2 = (byte)'R';
                header3 = (byte)'I';
                header4 = (byte)'S';
            }

            /// <summary>
            /// Shows a modal warning box matching ret_code; codes without a case show ret_code and
            /// ext_err as numbers.
            /// </summary>
            public void DisplayError(int ret_code, int ext_err)
            {
                // Check the return code, see if we need to display any error messages
                switch (ret_code)
                {
                    case (int)ErrorCodes.NO_DONGLES_DETECTED:
                        MessageBox.Show("Error! No dongles detected!", "Sample", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.WRONG_TYPE_OF_DONGLE:
                        MessageBox.Show(
                            "Error! A dongle was detected but it was a different type to the one specified in DinkeyAdd.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.WRONG_DONGLE_MODEL:
                        MessageBox.Show(
                            "Error! A dongle was detected but it was a different model to those specified in DinkeyAdd.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.DONGLE_NOT_PROGRAMMED:
                        MessageBox.Show("Error! The dongle detected has not been programmed by DinkeyAdd.", "Sample",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.UNEXPECTED_RUNTIME_CODE:
                        MessageBox.Show(
                            "Error! A dongle was detected but it has a different Product Code to the one specified in DinkeyAdd.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.CANNOT_FIND_LICENCE:
                        MessageBox.Show(
                            "Error! The dongle detected does not contain the licence associated with this program.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.PROGRAM_NOT_PROTECTED_WITH_DINKEY_ADD:
                        MessageBox.Show(
                            "Error! This program has not been protected by DinkeyAdd. For guidance please read the DinkeyAdd chapter of the Dinkey manual.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.DRIS_BAD_PARAMETER_OR_ENCRYPTION_NOT_SET:
                        MessageBox.Show(
                            "Error! One or more of the parameters set in the DRIS is incorrect.\nIt could also be caused if you are encrypting the DRIS in your code but did not specify DRIS encryption in DinkeyAdd - or vice versa.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.GENERIC_ERROR:
                        MessageBox.Show(
                            "Error! Cannot call protection check because DLL is not loaded.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.TOO_MANY_NETWORK_USERS:
                        MessageBox.Show(
                            "Error! The number of network users has been exceeded.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case (int)ErrorCodes.DINKEY_SERVER_NOT_DETECTED:
                        MessageBox.Show(
                            "Error! DinkeyServer has not been detected on the network.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case SoftwareKeyExpired:
                        MessageBox.Show(
                            "Error! The Software Key has expired.",
                            "Sample", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    default:
                        MessageBox.Show(
                            "An error occurred checking the dongle. Error: " + string.Format("{0:D}", ret_code)
                            + "\nExtended Error: " + string.Format("{0:D}", ext_err), "Sample", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        break;
                }
            }
        }

        #endregion

        #region Enums

        // ReSharper disable InconsistentNaming (keep consistent with existing dinkey implementation)

        /// <summary>
        /// Potential return values for ProtCheck
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// Negative values are produced by this class's own checks; positive values come back
            /// from the native library.
            /// </summary>
            NO_ERROR = 0,
            GENERIC_ERROR = -1,
            ALGORITHM_RESULT_INVALID = -2,
            SDSN_INVALID = -3,
            PRODUCT_CODE_INVALID = -4,
            NOT_ENOUGH_MEMORY = 400,
            NO_DONGLES_DETECTED = 401,
            TOO_MANY_DONGLES_DETECTED = 402,
            WRONG_TYPE_OF_DONGLE = 403,
            WRONG_DONGLE_MODEL = 404,
            DEMO_DONGLE_ON_NON_DEMO_SOFTWARE = 405,
            NON_DEMO_DONGLE_ON_DEMO_SOFTWARE = 406,
            DONGLE_FROM_ANOTHER_COMPANY = 407,
            SERIAL_NUMBER_OUT_OF_RANGE = 408,
            DONGLE_NOT_PROGRAMMED = 409,
            UNEXPECTED_RUNTIME_CODE = 410,
            CANNOT_FIND_LICENCE = 411,
            DRIS_INVALID = 412,
            PROGRAM_NOT_PROTECTED_WITH_DINKEY_ADD = 413,
            DRIS_TOO_SMALL = 414,
            DRIS_TOO_LARGE = 415,
            OPERATING_SYSTEM_NOT_SUPPORTED = 416,
            DRIS_BAD_PARAMETER_OR_ENCRYPTION_NOT_SET = 417,
            CONTRADICTIONARY_FLAG_VALUES = 418,
            CLOCK_HAS_BEEN_TAMPERED_WITH = 419,
            EXECUTION_COUNTER_DOWN_TO_ZERO = 420,
            CANNOT_DECREMENT_EXECUTION_COUNT = 421,
            EXPIRY_DATE_REACHED = 422,
            TOO_MANY_NETWORK_USERS = 423,
            READ_WRITE_BEYOND_DATA_AREA_BOUNDS = 424,
            USER_DATA_ENCRYPTION_CHUNK_TOO_LARGE = 425,
            ALGORITHM_DOES_NOT_EXIST = 426,
            ALGORITHM_DIVISION_BY_ZERO = 427,
            FEATURE_NOT_IMPLEMENTED = 428,
            ALT_LICENCE_NAME_NOT_NULL_TERMINATED = 429,
            REQUIRED_DLL_MISSING = 431,
            DINKEY_FD_SERVICE_NOT_INSTALLED = 432,
            DINKEY_SERVER_NOT_DETECTED = 435,
            DINKEY_SERVER_CONNECTION_LOST = 436,
            DINKEY_SERVER_REQUIRES_UPDATE = 437,
            NO_VALID_NETWORK_DONGLE_DETECTED = 439,
            PROGRAM_NOT_PROTECTED_BY_DONGLE = 440,
            DINKEY_SERVER_BUSY = 441,
            DO_NOT_DELETE_FILE_DELETED = 442,
            UNIX_SERVER_ENTRY_INVALID = 443,
            UNIX_FLASH_DISK_NOT_MOUNTED = 444,
            DRIS_FUNCTION_NOT_SUPPORTED_BY_DONGLE = 445,
            NO_RW_ALGORITHM_ON_DONGLE = 446,
            MORE_THAN_ONE_NETWORK_USER_FROM_SAME_PROGRAM = 447,
            DD_PROT_CHECK_NOT_CALLED = 448,
            LICENCE_NOT_FOUND_ON_DONGLE = 449,
            WINDOWS_STORE_APP_PROTECTED_BY_LOCAL_DONGLE = 504
        }

        /// <summary>Flags used by Protection Check only.</summary>
        [Flags]
        private enum Flags
        {
            /// <summary>
            /// Single-bit values meant to be combined with OR into the flags field.
            /// </summary>
            NoFlag = 0,
            DEC_ONE_EXEC = 1,
            DEC_MANY_EXECS = 2,
            START_NET_USER = 4,
            STOP_NET_USER = 8,
            USE_FUNCTION_ARGUMENT = 0x10,
            CHECK_LOCAL_FIRST = 0x20,
            CHECK_NETWORK_FIRST = 0x40,
            USE_ALT_LICENCE_NAME = 0x80,
            DONT_SET_MAXDAYS_EXPIRY = 0x100,
            MATCH_DONGLE_NUMBER = 0x200
        }

        /// <summary>
        /// Function parameter of DRIS
        /// </summary>
        private enum FunctionParameter
        {
            /// <summary>
            /// Written into the DRIS function field to select the operation the native call
            /// performs.
            /// </summary>
            PROTECTION_CHECK = 1,
            EXECUTE_ALGORITHM = 2,
            WRITE_DATA_AREA = 3,
            READ_DATA_AREA = 4,
            ENCRYPT_USER_DATA = 5,
            DECRYPT_USER_DATA = 6,
            FAST_PRESENCE_CHECK = 7
        }

        // ReSharper restore InconsistentNaming

        #endregion
    }
}
