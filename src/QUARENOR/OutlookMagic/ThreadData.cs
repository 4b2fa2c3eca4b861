/*
 * Carries a PST name, its file path and a count together.
 */
namespace QUARENOR.OutlookMagic
{
    internal class ThreadData
    {
        internal string PSTName;
        internal string PSTFilePath;
        internal int Count ;
    }
}
