/*
 * A non-generic enumerator over an object array that starts before the first element at -1.
 * MoveNext advances the position and reports whether it is still inside the array. Current turns
 * an out-of-range read, before the first MoveNext or past the end, into InvalidOperationException.
 */
using System;
using System.Collections;

namespace UtilitiesLib.Collections
{
    public class GenericEnumerator : IEnumerator
    {
        private readonly object[] s_List;
        private int m_Position = -1;

        public bool MoveNext()
        {
            m_Position++;
            return (m_Position < s_List.Length);
        }

        public void Reset()
        {
            m_Position = -1;
        }

        public object Current
        {
            get
            {
                try
                {
                    return s_List[m_Position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        public GenericEnumerator(object[] list)
        {
            s_List = list;
        }
    } 
}
