/*
 * Holds the characters a CSV parser treats as special, with a settable delimiter and quote.
 */
namespace Noodle.Gdpr.Localization
{
    public abstract class CsvFileCommon
    {
        /// <summary>
        /// Delimiter and Quote read and write slots 0 and 1, so changing them also changes this
        /// set.
        /// </summary>
        protected char[] SpecialChars = new [] { ',', '"', '\r', '\n' };

        public char Delimiter 
        { 
            get { return SpecialChars[DelimiterIndex]; }
            set { SpecialChars[DelimiterIndex] = value; }
        }
        public char Quote
        {
            get { return SpecialChars[QuoteIndex]; }
            set { SpecialChars[QuoteIndex] = value; }
        }

        private const int DelimiterIndex = 0;
        private const int QuoteIndex = 1;
    }
}
