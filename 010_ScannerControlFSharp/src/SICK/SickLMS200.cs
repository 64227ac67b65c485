/*
 * Defines an exception that carries one error string, exposed as Data0, and compares structurally
 * on that string alone. Two instances are equal, and hash alike, exactly when both are of this
 * type and their strings match ordinally. Message, stack trace and inner exception play no part.
 */
namespace ScannerControl.SICK
{
    using System;
    using System.Collections;
    using System.Runtime.Serialization;
    using Microsoft.FSharp.Core;

    [Serializable, CompilationMapping(SourceConstructFlags.Exception)]
    public class SickLMS200ScannerException : Exception, IStructuralEquatable
    {
        internal string errorData;

        /// <summary>
        /// The string goes only into errorData. The base Exception gets no message from it.
        /// </summary>
        public SickLMS200ScannerException(string data0)
        {
            this.errorData = data0;
        }

        public SickLMS200ScannerException()
        {
        }

        /// <summary>
        /// Restores only the base Exception state, so errorData stays null after deserialization.
        /// </summary>
        protected SickLMS200ScannerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Data0
        {
            get
            {
                return this.errorData;
            }
        }

        /// <summary>
        /// With no prior state mixed in, the result is the string's hash minus 1640531527, or
        /// -1640531527 when Data0 is null. comp is not used.
        /// </summary>
        public virtual int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            int num = 0;
            string data = ((SickLMS200ScannerException)this).Data0;
            return (-1640531527 + ((data != null) ? data.GetHashCode() : 0) + (num << 6) + (num >> 2));
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public virtual bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                return (obj == null);
            }
            Exception exception = obj as Exception;
            return ((exception != null) && (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<SickLMS200ScannerException>(exception) && string.Equals(((SickLMS200ScannerException)this).Data0, ((SickLMS200ScannerException)exception).Data0)));
        }

        public bool Equals(Exception obj)
        {
            return ((this == null) ? (obj == null) : ((obj != null) && (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<SickLMS200ScannerException>(obj) && string.Equals(((SickLMS200ScannerException)this).Data0, ((SickLMS200ScannerException)obj).Data0))));
        }

        public override bool Equals(object obj)
        {
            SickLMS200ScannerException e = this;
            Exception exception = obj as Exception;
            return ((exception != null) && e.Equals(exception));
        }
    }
}
