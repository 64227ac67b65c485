namespace LocalisationLib
{
    /// <summary>
    /// Messages of the maths library (MathsLib), as read by its error branches.
    /// </summary>
    public static class Mathematics
    {
        public static string MEDIAN_OF_EMPTY_SEQUENCE
        {
            get { return "The median of an empty sequence is undefined."; }
        }

        public static string MATRIX_NOT_SQUARE
        {
            get { return "The matrix must be square."; }
        }

        public static string MATRIX_SIZE_MUST_MATCH
        {
            get { return "The matrices must have the same number of rows and columns."; }
        }

        public static string MATRIX_COLUMNS_MUST_EQUAL_VECTOR_LENGTH
        {
            get { return "The number of matrix columns must equal the vector length."; }
        }

        public static string MATRIX_ROWS_MUST_EQUAL_VECTOR_LENGTH
        {
            get { return "The number of matrix rows must equal the vector length."; }
        }

        public static string MATRIX_NOT_3COLS
        {
            get { return "The matrix must have 3 columns."; }
        }
    }
}
