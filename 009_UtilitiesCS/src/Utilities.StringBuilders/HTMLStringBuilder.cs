using System;
using System.Linq;
using System.Text;

namespace Utilities.StringBuilders
{
    /// <summary>
    /// <para>Extends a string builder for use with HTML strings</para>
    /// </summary>
    public class HTMLStringBuilder
    {
        #region fields
        /// <summary>
        /// String builder to hold the reports string for output
        /// </summary>
        private StringBuilder m_StringBuilder = new StringBuilder();
        #endregion

        #region public methods
        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public HTMLStringBuilder()
        {

        }
        #endregion

        #region append methods
        /// <summary>
        /// Append is a wrapper around stringBuilder.Append(string) to permit the appending of html text.
        /// </summary>
        /// <param name="text">The string to append</param>
        public void Append(string text)
        {
            // StringBuilder.Append ignores a null string, so null text adds nothing.
            m_StringBuilder.Append(text);
        }

        /// <summary>
        /// AppendLine appends a line of html followed by an html line break tag.
        /// </summary>
        /// <param name="text">The string to append</param>
        public void AppendLine(string text)
        {
            // Only the HTML break tag is added, with no newline character, so lines in the output
            // are separated by markup alone. Null text yields just the tag.
            Append(text + Constants.HTML.LineBreakTag);
        }

        /// <summary>
        /// AppendLine appends an html line break tag.
        /// </summary>
        public void AppendLine()
        {
            Append(Constants.HTML.LineBreakTag);
        }
        #endregion

        #region ToString
        /// <summary>
        /// Returns the string representation of the class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return m_StringBuilder.ToString();
        }
        #endregion
        #endregion
    }
}
