/*
 * Copies a native SDK object's value, bitness flag and stack trace into managed fields, so they
 * outlive the COM wrappers.
 */
using System;
using System.Runtime.InteropServices;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
    internal class AllocatedObject
    {
        public StackTrace StackTrace;
        public UInt64 Value;
        public bool Is32BitProcess;

        public AllocatedObject(NativeMethods.IDeObject pObject)
        {
            Value = pObject.get_Value();
            NativeMethods.IDeStackTrace pStackTrace = pObject.get_StackTrace();

            StackTrace = new StackTrace(pStackTrace, pObject.get_Is32BitProcess());
            // The entries are already copied, so the stack wrapper is released now.
            Marshal.ReleaseComObject(pStackTrace);

            Is32BitProcess = pObject.get_Is32BitProcess();
        }
    }
}
