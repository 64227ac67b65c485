using System;
using System.Runtime.Serialization;

namespace Shotcrete
{
    /// <summary>
    /// Data for a project file. This is serialized so can only contain certain serializable items. By default this will be placed in the project file folder.
    /// It contains things like the project creation date as well as an editable description.
    /// </summary>
    [DataContract]
    public class ShotcreteProjectInfo
    {
        /// <summary>
        /// The date of the creation.
        /// </summary>
        [DataMember(Name = "CreationTime")]
        private DateTime? _creation_time;
        /// <summary>
        /// The DataMember names fix the keys written to the file, so renaming these fields keeps
        /// existing project files readable.
        /// </summary>
        public DateTime? CreationTime { get { return _creation_time; } }

        /// <summary>
        /// Editable description of the project.
        /// </summary>
        [DataMember(Name = "Description")]
        private string _description;
        public string Description { get { return _description; } }

        /// <summary>
        /// Only this constructor sets a creation time, so a null CreationTime marks an info built
        /// by CreateEmptyInfo.
        /// </summary>
        public ShotcreteProjectInfo(DateTime creationTime, string descritpion)
        {
            if(descritpion == null)
            {
                throw new ArgumentNullException("descritpion");
            }
            _creation_time = creationTime;
            _description = descritpion;
        }

        /// <summary>
        /// For internal use ONLY. Use <see cref="CreateEmptyInfo"/>.
        /// Needed for serialization.
        /// </summary>
        private ShotcreteProjectInfo()
        {

        }

        internal static ShotcreteProjectInfo CreateEmptyInfo()
        {
            ShotcreteProjectInfo ret = new ShotcreteProjectInfo();
            ret._creation_time = null;
            // Empty rather than null, keeping the constructor's rule that Description is not null.
            ret._description = "";
            return ret;
        }
    }
}
