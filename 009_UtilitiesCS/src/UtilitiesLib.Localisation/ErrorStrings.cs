namespace UtilitiesLib.Localisation
{
    /// <summary>
    /// Error texts of the utilities library.
    /// </summary>
    public static class ErrorStrings
    {
        public const string NO_TCP_CONNECTION = "There is no TCP connection.";
        public const string FILE_ALREADY_EXISTS = "The file '{0}' already exists.";
        public const string FILE_DOES_NOT_EXIST = "The file '{0}' does not exist.";
        public const string FILE_COULD_NOT_BE_WRITTEN = "The file '{0}' could not be written: {1}";
        public const string FILE_COULD_NOT_BE_READ = "The file '{0}' could not be read: {1}";
        public const string FILE_COULD_NOT_BE_MOVED = "The file '{0}' could not be moved to '{1}': {2}";
        public const string FOLDER_DOES_NOT_EXIST = "The folder '{0}' does not exist.";
        public const string MATRIX_IS_NOT_4X4 = "The matrix in '{0}' is not a 4x4 matrix.";
        public const string MATRIX_FILE_NOT_RECOGNISED = "The file '{0}' holds neither a matrix nor Euler parameters.";
    }
}
