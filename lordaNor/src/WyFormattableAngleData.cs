/*
 * Pairs an angle value with a format provider so that its text follows the provider's preset.
 */
using Calsaria.Support.Units;

namespace lordaNor {
    class WyFormattableAngleData {
        private IWyAngleFormatProvider _formatProvider;
        private WyAngleData _angleData;

        public WyAngleData AngleData {
            get { return _angleData; }
        }

        public WyFormattableAngleData (IWyAngleFormatProvider formatProvider, WyAngleData angleData) {
            _formatProvider = formatProvider;
            _angleData = angleData;
        }

        /// <summary>
        /// The preset is read on each call, so a later preset change alters the text.
        /// </summary>
        public override string ToString () {
            return _angleData.ToString ((AnglePreset)_formatProvider.AngleFormatPreset, true);
        }
    }
}
