/*
 * Base contract for licence objects: concrete licences supply the status, key, expiry, web-access
 * and feature values, and this class turns them into display strings and feature tests. Never
 * (DateTime.MaxValue) marks a licence without an expiry date or web update, and the display
 * properties compare against it. The helpers read the abstract properties on every call, so each
 * use may trigger whatever check a concrete licence runs behind them.
 */
namespace Calsaria.Support.Licence
{
    using System;

    /// <summary>
    /// A licence is defined by a service DLL that communicates with the dongle, e.g. Dinkey.
    /// </summary>
    public abstract class LicenceBase
    {
        /// <summary>
        /// A date used for non-expiring licences.
        /// </summary>
        public static readonly DateTime Never = DateTime.MaxValue;

        /// <summary>
        /// A name identifying this application, e.g. DYNAM.
        /// </summary>
        protected readonly string _applicationName;

        /// <summary>
        /// The path to the directory containing dinkey files.
        /// </summary>
        public readonly string LicenceDllPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="Calsaria.Support.Licence.LicenceBase"/> class.
        /// </summary>
        /// <param name="licenceDllPath">Licence DLL path.</param>
        /// <param name="applicationName">Application name.</param>
        public LicenceBase(string licenceDllPath, string applicationName)
        {
            // Stored as given; the base class doesn't check that the directory exists.
            LicenceDllPath = licenceDllPath;
            _applicationName = applicationName;
        }

        /// <summary>
        /// Gets a value indicating whether this licence object has a valid product code.
        /// </summary>
        public abstract bool HasValidProductCode { get; }

        /// <summary>
        /// Gets the product code.
        /// </summary>
        public abstract string ProductCode { get; }

        /// <summary>
        /// Gets a value indicating whether this licence object has a valid product key.
        /// </summary>
        public abstract bool HasValidProductKey { get; }

        /// <summary>
        /// Gets the product key.
        /// </summary>
        public abstract string ProductKey { get; }

        /// <summary>
        /// Gets a value indicating whether this licence can expire.
        /// </summary>
        public abstract bool CanExpire { get; }

        /// <summary>
        /// Gets the expiry date.
        /// </summary>
        public abstract DateTime ExpiryDate { get; }

        /// <summary>
        /// Gets a value indicating whether the licence has expired.
        /// </summary>
        public abstract bool HasExpired { get; }

        /// <summary>
        /// Gets a value indicating whether this licence supports creating and updating licences
        /// via a dynamic network licensing system.
        /// </summary>
        public abstract bool HasWebAccess { get; }

        /// <summary>
        /// Gets the date of the next time an attempt should be made to update this licence over the internet.
        /// If HasWebAccess returns false, this always returns DateTime.MaxValue (Never).
        /// </summary>
        public abstract DateTime NextWebAccess { get; }

        /// <summary>
        /// Gets a value indicating whether this licence is a 'trial' licence, i.e. not for full production.
        /// </summary>
        public abstract bool IsTrial { get; }

        /// <summary>
        /// Gets a status report that can be displayed to the user.
        /// </summary>
        public abstract string StatusMessage { get; }

        /// <summary>
        /// Gets the features supported by this licence.
        /// </summary>
        public abstract uint Features { get; }
        /// <summary>
        /// Implementations return whether the licence passes its check; how silent and forceUpdate
        /// are used is up to each implementation.
        /// </summary>
        public abstract bool CheckLicence(bool silent, bool forceUpdate);

        /// <summary>
        /// Gets a value indicating whether this licence supports creation and import of license files.
        /// </summary>
        public abstract bool CanCreateLicence { get; }

        /// <summary>
        /// Gets a string representation of the expiry date in short date format, or "Never" or "Expired".
        /// </summary>
        public string ExpiryDateAsShortDateString
        {
            get
            {
                // ExpiryDate is read again for the formatted date, so a concrete licence may
                // compute it twice.
                if (CanExpire)
                    return ExpiryDate < DateTime.Now
                        ? Properties.Resources.Licence_Status_Expired
                        : ExpiryDate.ToShortDateString();
                return Properties.Resources.Licence_Status_Never;
            }
        }

        /// <summary>
        /// Gets a string representation of the next web access in short date format, or "Never".
        /// </summary>
        public string NextWebAccessAsShortDateString
        {
            get
            {
                // A licence with web access but a next date of Never still shows the "Never" text.
                return HasWebAccess && NextWebAccess != Never
                    ? NextWebAccess.ToShortDateString()
                    : Properties.Resources.Licence_Status_Never;
            }
        }

        /// <summary>
        /// Checks the licence.
        /// </summary>
        /// <returns>true if licence is valid; false otherwise.</returns>
        public bool CheckLicence() => CheckLicence(true, false);

        /// <summary>
        /// Checks whether the license contains certain features.
        /// </summary>
        /// <param name="flags">The expected feature flags.</param>
        /// <returns>true if none of the flags is set in <see cref="Features"/>; false otherwise.</returns>
        public bool CheckLicenceFeatures(Enum flags)
        {
            // Convert.ToInt32 throws OverflowException for an unsigned enum value above
            // int.MaxValue.
            return CheckLicenceFeatures(Convert.ToInt32(flags));
        }

        /// <summary>
        /// Checks whether the license contains certain features.
        /// </summary>
        /// <param name="flags">The expected feature flags.</param>
        /// <returns>true if none of the flags is set in <see cref="Features"/>; false otherwise.</returns>
        public virtual bool CheckLicenceFeatures(int flags)
        {
            // Example: Features 0b0101 and flags 0b0010 give ~Features & 2 = 2, so true; flags
            // 0b0100 give 0, so false. Flags of 0 always return true.
            return (~Features & flags) == flags;
        }

        /// <summary>
        /// Creates a licence.
        /// </summary>
        /// <returns>True if a licence was created, false otherwise.</returns>
        public abstract bool CreateLicence();
    }
}
