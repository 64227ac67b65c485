namespace GarviTor.Licensing.Utilities
{
    ///<summary>
    ///Denotes the licence format version.
    /// v1 denotes the standard per mapper licences.
    /// v2 denotes the per user concurrent licences.
    ///</summary>
    public enum LicenceFormatVersion
    {
        /// <summary>
        /// Listed first so an unset value reads as undefined, not v1.
        /// </summary>
        undefined,
        v1,
        v2
    }
}
