/*
 * Pairs a scanner type with a connection type as an immutable record that supports structural
 * equality and hashing but no ordering. Both operations delegate to the field types' own equality
 * and hash members. Equality checks scanner first, while the hash mixes connection first.
 */
namespace ScannerControl.SICK
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;

    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SickSession : IEquatable<SickSession>, IStructuralEquatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ScannerType scanner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LMSConnectionType connection;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public ScannerType Scanner
        {
            get
            {
                return this.scanner;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public LMSConnectionType Connection
        {
            get
            {
                return this.connection;
            }
        }

        public SickSession(ScannerType scanner, LMSConnectionType connection)
        {
            this.scanner = scanner;
            this.connection = connection;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString
            ((PrintfFormat<FSharpFunc<SickSession, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<SickSession, string>, Unit, string, string, SickSession>("%+A"))
            .Invoke(this);
        }


        /// <summary>
        /// Mixes connection, then scanner, using the same shift-and-add step as the other records
        /// here. With num starting at 0, the connection hash enters unshifted and the scanner hash
        /// is added to the shifted result.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            int num = 0;
            num = -1640531527 + this.connection.GetHashCode(comp) + (num << 6) + (num >> 2);
            return (-1640531527 + this.scanner.GetHashCode(comp) + (num << 6) + (num >> 2));
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Only a SickSession obj can match. Scanner is compared first, and connection is only
        /// checked when the scanners are equal; comp is passed to both.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            return ((this == null) ? (obj == null) : ((obj is SickSession) ? (this.scanner.Equals(((SickSession)obj).scanner, comp) ? this.connection.Equals(((SickSession)obj).connection, comp) : false) : false));
        }

        public bool Equals(SickSession obj)
        {
            return ((this == null) ? (obj == null) : ((obj != null) ? (this.scanner.Equals(obj.scanner) ? this.connection.Equals(obj.connection) : false) : false));
        }

        public sealed override bool Equals(object obj)
        {
            SickSession session = obj as SickSession;
            return ((session != null) && this.Equals(session));
        }
    }
}
