using System;
using System.Runtime.Serialization;
using PointsLib;
namespace TechnicalMonitoringAreas
{
  /// <summary>
  /// ShotcreteSurveyAreaMetadata is simply an encapsulation of some information
  /// about survey areas. Their intention is to be easily serializable and to
  /// be exported to other data storage and collating systems.
  /// </summary>
  [Serializable, DataContract]
  public partial class ShotcreteSurveyAreaMetadata : PointsLib.IUniquelyIdentifiable
  {
    /// <summary>
    /// Serialized names follow the properties via nameof: renaming a property changes exported
    /// data, renaming a field does not.
    /// </summary>
    [DataMember(Name=nameof(Name))]
    internal string fieldName;
    [DataMember(Name = nameof(FileName))]
    internal string fieldFileName;
    [DataMember(Name = nameof(UniqueReference))]
    internal Guid fieldID;
  }
}
