using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The text must be usable as a Windows folder path: no control characters, none of &lt; &gt; " | ? *, and a colon
    /// only after a drive letter. An empty value is left to the Required rules.
    /// </summary>
    public class IsValidFolderNameAttribute : ValidationAttribute
    {
        private static readonly char[] s_InvalidCharacters = { '<', '>', '"', '|', '?', '*' };

        public override bool IsValid(object value)
        {
            var folder = value as string;
            if (string.IsNullOrEmpty(folder))
                return true;

            for (int i = 0; i < folder.Length; i++)
            {
                char c = folder[i];
                if (char.IsControl(c) || s_InvalidCharacters.Contains(c) || (c == ':' && (i != 1 || !char.IsLetter(folder[0]))))
                    return false;
            }
            return true;
        }
    }
}
