/*
 * Holds serializable descriptive data for one stored item: a name, a file name, a creation time, a
 * generated identifier and an optional parent scan identifier. Each public constructor rejects a
 * null name or file name and then passes its values to Initialise, which fills every field.
 * Initialise always assigns a new Guid, so two instances built from identical arguments are still
 * unequal. Equals and GetHashCode look only at that identifier. All properties are read-only.
 */
using DataModel;
using PointsLib;

using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Shotcrete
{
    [DataContract]
    public class DataMetaData : IDataMetaData, IUniquelyIdentifiable, INotifyPropertyChanged
    {
        /// <summary>
        /// The Name given in each DataMember, not the field name, is the key used in serialized
        /// data, so changing one of these names changes the stored format.
        /// </summary>
        [DataMember(Name = "Name")]
        private string m_Name;
        [DataMember(Name = "FileName")]
        private string m_Filename;
        [DataMember(Name = "CreationTime")]
        private DateTime m_CreationTime;
        [DataMember(Name = "ID")]
        private Guid m_Id;
        [DataMember(Name = "ParentScanID")]
        private Guid? m_ParentScanID;


        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return m_Name; }
        }

        public string Filename
        {
            get { return m_Filename; }
        }

        public DateTime CreationTime
        {
            get { return m_CreationTime; }
        }

        public Guid UniqueReference
        {
            get { return m_Id; }
        }

        public Guid? ParentScanID
        {
            get { return m_ParentScanID; }
        }

        public DataMetaData(string name, string filename)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (filename == null)
                throw new ArgumentNullException("filename");

            // Without an explicit date, the creation time is the local current time from
            // DateTime.Now.
            Initialise(name, filename, DateTime.Now);
        }

        public DataMetaData(string name, string filename, DateTime creationDate)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (filename == null)
                throw new ArgumentNullException("filename");

            Initialise(name, filename, creationDate);
        }

        public DataMetaData(string name, string filename, DateTime creationDate, Guid parentScan)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (filename == null)
                throw new ArgumentNullException("filename");

            Initialise(name, filename, creationDate, parentScan);
        }

        public DataMetaData(string name, string filename, Guid parentScan)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (filename == null)
                throw new ArgumentNullException("filename");

            // Same as the creation-date overload with a parent, except the time is taken from
            // DateTime.Now.
            Initialise(name, filename, DateTime.Now, parentScan);
        }


        public override bool Equals(object obj)
        {
            // Only the identifier is compared, so two objects with different names, files or times
            // are equal if they share UniqueReference; anything that is not a DataMetaData is
            // never equal.
            if (obj is DataMetaData scan)
            {
                return UniqueReference.Equals(scan.UniqueReference);
            }
            return false;
        }


        public override int GetHashCode()
        {
            // The hash is built only from the identifier so that objects equal under Equals always
            // produce the same hash code.
            return 1429895531 + UniqueReference.GetHashCode();
        }

        void Initialise(string name, string filename, DateTime creationDate)
        {
            Initialise(name, filename, creationDate, null);
        }

        void Initialise(string name, string filename, DateTime creationDate, Guid? parentScan)
        {
            m_Name = name;

            m_Filename = filename;
            m_CreationTime = creationDate;
            m_Id = Guid.NewGuid();
            // Guid.Empty is stored as no parent, so passing Guid.Empty to a parent-taking
            // constructor gives ParentScanID null, the same as the overloads without a parent.
            m_ParentScanID = parentScan == Guid.Empty ? null : parentScan;
        }
    }
}
