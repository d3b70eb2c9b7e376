/*
 * Builds exceptions whose message is a composite format string filled from a string array. The
 * constructor keeps the raw text, then TranslateMessage formats it once, and that result becomes
 * both Message and OriginalMessage. Placeholders beyond the supplied parameters are padded with a
 * marker instead of failing. A malformed format string falls back to the raw text followed by the
 * parameters.
 */
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Serves as base for building application exceptions which support parameterized messages.
/// Since a standard .NET ApplicationException cannot format messages, 
/// we use the {0} parameter scheme, which means the first parameter will be {0}, the second {1}, etc.
/// Use {{}} to show a literal {}.
/// </summary>
namespace SYMERIO.VELTADOR.ApplicationBlocks.Core
{

    [Serializable]
    public abstract class ApplicationExceptionBase : System.ApplicationException
    {
        /// <summary>
        /// Placeholder values, indexed like {0}, {1}; TranslateMessage may grow this array in
        /// place.
        /// </summary>
        string[] mParameters;
        string mMessage;
        string mOriginalMessage;
        string mMessageBeforeTranslation;

        protected ApplicationExceptionBase(string message, string[] parameters, Exception innerException)
            : base(message, innerException)
        {
            mParameters = parameters;

            mMessageBeforeTranslation = message;
            mOriginalMessage = TranslateMessage(message);
            // Message and OriginalMessage start equal, but a later public call to TranslateMessage
            // overwrites mMessage, so only Message changes.
            mMessage = mOriginalMessage;
        }

        /// <summary>
        /// The base class holds the raw text, so this override is what makes callers see the
        /// formatted one.
        /// </summary>
        public override string Message
        {
            get { return mMessage; }
        }

        public string OriginalMessage
        {
            get { return mOriginalMessage; }
        }

        public string MessageBeforeTranslation
        {
            get { return mMessageBeforeTranslation; }
        }

        public string TranslateMessage( string message )
        {
            // Finds the highest placeholder index, e.g. "{0} exceeds {2}" gives 2.
            Regex regex = new Regex(@"\{\d+\}");

            int maxMatchNumber = 0;

            foreach (Match m in regex.Matches(message))
            {
                int matchNumber = int.Parse(m.Value.Substring(1, m.Value.Length - 2));

                if (maxMatchNumber < matchNumber)
                    maxMatchNumber = matchNumber;
            }

            try
            {
                if (mParameters == null)
                    mMessage = message;
                else
                {
                    // With parameters ["a"] and highest index 2, the upper bound 0 is too small,
                    // so the array grows to three and indexes 1 and 2 get the missing-parameter
                    // marker, which keeps string.Format from throwing for unfilled placeholders.
                    if (maxMatchNumber > mParameters.GetUpperBound(0))
                    {
                        int firstMissing = mParameters.GetUpperBound(0) + 1;
                        Array.Resize(ref mParameters, maxMatchNumber + 1);

                        for (int i = firstMissing; i <= maxMatchNumber; i++)
                        {
                            mParameters[i] = string.Format(", <missing parameter ({0})>", i.ToString());
                        }
                    }

                    mMessage = string.Format(message, mParameters);
                }
            }
            catch
            {
                // string.Format throws on text such as {} or {x}, so the raw message plus each
                // parameter in angle brackets is used instead.
                mMessage = message + "\n, error while parsing parameters.\nProbably caused by use of incorrect literals like {} or {non-number-character}. \nUse {{}} or {{non-number character}} in definition.\nOriginal parameters: \n";
                foreach (string s in mParameters)
                    mMessage = mMessage + " <" + s + ">";
            }

            return mMessage;
        }
    }
}
