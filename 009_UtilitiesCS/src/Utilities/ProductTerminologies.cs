/*
 * Holds process-wide company and product names as static strings that must be assigned before they
 * are read. Each getter throws NotImplementedException while its backing string is null or empty,
 * so a read before startup code sets the value fails loudly instead of returning blank text.
 * Setting SoftwareName also derives SoftwareNameWithoutSpaces, which has no setter of its own.
 */
using System;

namespace Utilities
{
    public static class ProductTerminologies
    {
        private static string m_ShortCompanyName = "";
        public static string CompanyShortName
        {
            get
            {
                // Empty is the unset state, so assigning "" makes this getter throw again.
                if (string.IsNullOrEmpty(m_ShortCompanyName))
                    throw new NotImplementedException();

                return m_ShortCompanyName;
            }
            set
            {
                m_ShortCompanyName = value;
            }
        }

        private static string m_LongCompanyName = "";
        public static string CompanyLongName
        {
            get
            {
                if (string.IsNullOrEmpty(m_LongCompanyName))
                    throw new NotImplementedException();

                return m_LongCompanyName;
            }
            set
            {
                m_LongCompanyName = value;
            }
        }

        private static string m_SoftwareName = "";
        public static string SoftwareName
        {
            get
            {
                if (string.IsNullOrEmpty(m_SoftwareName))
                    throw new NotImplementedException();

                return m_SoftwareName;
            }
            set
            {
                m_SoftwareName = value;
                // Only plain spaces are removed, so "My Tool Kit" becomes "MyToolKit" while tabs
                // stay. Assigning null throws here on Replace.
                m_SoftwareNameWithoutSpaces = m_SoftwareName.Replace(" ", string.Empty);
            }
        }

        private static string m_SoftwareNameWithoutSpaces = "";
        public static string SoftwareNameWithoutSpaces
        {
            get
            {
                if (string.IsNullOrEmpty(m_SoftwareNameWithoutSpaces))
                    throw new NotImplementedException();

                return m_SoftwareNameWithoutSpaces;
            }
        }

        private static string m_FileDialogFilter = "";
        public static string ProjectFilterText
        {
            get
            {
                if (string.IsNullOrEmpty(m_FileDialogFilter))
                    throw new NotImplementedException();

                return m_FileDialogFilter;
            }
            set
            {
                m_FileDialogFilter = value;
            }
        }
    }
}
