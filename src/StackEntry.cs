using System;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
    public class StackEntry
    {
        /// <summary>
        /// Copies every field at once, so the entry stays usable without calling back into the COM
        /// object.
        /// </summary>
        public StackEntry(NativeMethods.IDeStackEntry pStackEntry, bool Is32BitProcess)
        {
            Name = pStackEntry.get_Name();
            ModulePath = pStackEntry.get_ModulePath();
            SourceFilePath = pStackEntry.get_SourceFilePath();
            SourceFileLine = pStackEntry.get_SourceFileLine();
            Address = pStackEntry.get_Address();
            this.Is32BitProcess = Is32BitProcess;
        }

        /// <summary>
        /// FNV-1 style mix of Address and ModulePath only, so frames differing just in name or
        /// source line share a hash; a null ModulePath throws here.
        /// </summary>
        public override int GetHashCode()
        {
            int Hash = unchecked((int)2166136261);
            Hash = unchecked((Hash * 16777619) ^ Address.GetHashCode());
            Hash = unchecked((Hash * 16777619) ^ ModulePath.GetHashCode());
            return Hash;
        }

        public string Name;
        public string SourceFilePath;
        public int SourceFileLine;
        public UInt64 Address;
        public string ModulePath;
        public bool Is32BitProcess;
    } ;
}
