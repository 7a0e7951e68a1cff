/*
 * Copies a native stack trace into a managed array of entries and gives it value equality, so two
 * traces with matching frames in the same order compare equal.
 */
using System.Runtime.InteropServices;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
    public class StackTrace
    {
        public StackEntry[] StackEntries;

        public StackTrace(NativeMethods.IDeStackTrace pStackTrace, bool Is32BitProcess)
        {
            StackEntries = new StackEntry[pStackTrace.get_Count()];

            for (int i = 0; i < StackEntries.Length; ++i)
            {
                NativeMethods.IDeStackEntry pStackEntry = pStackTrace.get_Item(i);
                StackEntries[i] = new StackEntry(pStackEntry, Is32BitProcess);
                Marshal.ReleaseComObject(pStackEntry);
            }
        }

        public override int GetHashCode()
        {
            // FNV-1 order: each step multiplies by the prime, then XORs in the entry's hash, so
            // frame order changes the result. An empty trace hashes to the starting value.
            const int FNV1_32_INIT = unchecked((int)0x811c9dc5);
            const int FNV_32_PRIME = 0x01000193;

            int result = FNV1_32_INIT;
            for (int i = 0; i < StackEntries.Length; ++i)
            {
                result *= FNV_32_PRIME;
                result ^= StackEntries[i].GetHashCode();
            }
            return result;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) 
                return false;

            StackTrace other = (StackTrace)obj;
            // Only Address and ModulePath are compared, position by position, so entries that
            // differ in other fields still count as equal.
            if (other.StackEntries.Length != this.StackEntries.Length)
                return false;
            for (int i = 0; i < this.StackEntries.Length; ++i)
            {
                if (other.StackEntries[i].Address != this.StackEntries[i].Address)
                    return false;
                if (other.StackEntries[i].ModulePath != this.StackEntries[i].ModulePath)
                    return false;
            }
            return true;
        }
    }
}
