/*
 * Holds a non-generic IComparer, passed to the constructor, in the internal field _Mycomp.
 */
namespace cliext
    {
    internal class ComparerWrapper
        {
        internal System.Collections.IComparer _Mycomp;

        public ComparerWrapper(System.Collections.IComparer _Comp)
            {
            _Mycomp = _Comp;
            }
        }
    }
