/*
 * Declares the entry points, constant, enums and COM interfaces for calling deleakersdk32.dll from
 * managed code. The functions are internal, while the constant, enums and interfaces are public
 * nested members of a sealed holder class. By their signatures, object enumeration works through
 * callbacks: DeleakerSDK_EnumAllocatedObjects takes an IDeNewObjectCallback, whose OnNewObject
 * receives IDeObject instances, and each of those exposes an IDeStackTrace made of IDeStackEntry
 * frames.
 */
using System;
using System.Runtime.InteropServices;

namespace DeleakerSDK {
    /// <summary>
    /// Contains externals
    /// </summary>
    public sealed class NativeMethods {

        #region External functions

        /// <summary>
        /// With default marshalling, a bool return or parameter is a 4-byte Win32 BOOL, so any
        /// nonzero native value reads as true.
        /// </summary>
        [DllImport("deleakersdk32.dll", PreserveSig = true)]
        internal static extern bool DeleakerSDK_Init(bool bDebugger);

        [DllImport("deleakersdk32.dll", PreserveSig = true)]
        internal static extern bool DeleakerSDK_EnableOption(uint dwOption, bool bEnable);

        [DllImport("deleakersdk32.dll", PreserveSig = true)]
        internal static extern void DeleakerSDK_Exit();

        /// <summary>
        /// The int result comes back raw rather than as an exception, so the caller must check it.
        /// The managed callback object is passed to native code as a COM callable wrapper.
        /// </summary>
        [DllImport("deleakersdk32.dll")]
        internal static extern int DeleakerSDK_EnumAllocatedObjects(IDeNewObjectCallback pCallback);

        [DllImport("deleakersdk32.dll")]
        internal static extern int DeleakerSDK_SetGlobalListener(IDeGlobalListener pListener);

        [DllImport("deleakersdk32.dll", PreserveSig = true)]
        internal static extern bool DeleakerSDK_IsRegistered();

        /// <summary>
        /// The marshaller converts the out BSTR into a managed string and then frees the native
        /// BSTR.
        /// </summary>
        [DllImport("deleakersdk32.dll", PreserveSig = true)]
        internal static extern bool DeleakerSDK_GetRegisteredUserName([MarshalAs(UnmanagedType.BStr)] out string UserName);

        [DllImport("deleakersdk32.dll", PreserveSig = true)]
        internal static extern bool DeleakerSDK_GetDeleakerDir([MarshalAs(UnmanagedType.BStr)] out string DeleakerDir);

        #endregion


        #region External Constants

        /// <summary>
        /// A single-bit value sized to fit the uint dwOption parameter of DeleakerSDK_EnableOption.
        /// </summary>
        public const uint DEF_DELEAKERSDK_OPTION_MONITORING_ENABLED = 0x00000001;

        #endregion


        #region External Enums

        /// <summary>
        /// Members take consecutive values starting at 0, so their order sets the numbers that must
        /// match native code; for example, DE_OBJECT_TYPE_HEAP_MEMORY is 16. Inserting or
        /// reordering a member shifts every later value.
        /// </summary>
        public enum DeEnumObjectType
        {
            DE_OBJECT_TYPE_HANDLE = 0,
            DE_OBJECT_TYPE_UPDATE_RESOURCE_HANDLE,
            DE_OBJECT_TYPE_ACTCTX_HANDLE,
            DE_OBJECT_TYPE_ACTCTX_COOKIE,
            DE_OBJECT_TYPE_BOUNDARY_DESCRIPTOR,
            DE_OBJECT_TYPE_PRIVATE_NAMESPACE,
            DE_OBJECT_TYPE_TIME_QUEUE,
            DE_OBJECT_TYPE_TIMER_QUEUE_TIMER,
            DE_OBJECT_TYPE_FIBER,
            DE_OBJECT_TYPE_CRITICAL_SECTION,
            DE_OBJECT_TYPE_FILE_SEARCH,
            DE_OBJECT_TYPE_VOLUME_SEARCH,
            DE_OBJECT_TYPE_MOUNTED_FOLDER_SEARCH,
            DE_OBJECT_TYPE_CHANGE_NOTIFICATION,
            DE_OBJECT_TYPE_ANSI_ENVIRONMENT_STRING,
            DE_OBJECT_TYPE_UNICODE_ENVIRONMENT_STRING,
            DE_OBJECT_TYPE_HEAP_MEMORY,
            DE_OBJECT_TYPE_HEAP_HANDLE,
            DE_OBJECT_TYPE_FLS_INDEX,
            DE_OBJECT_TYPE_TLS_INDEX,
            DE_OBJECT_TYPE_HLOCAL_OR_HGLOBAL,
            DE_OBJECT_TYPE_COM_MEM,
            DE_OBJECT_TYPE_BSTR,
            DE_OBJECT_TYPE_SAFEARRAY,
            DE_OBJECT_TYPE_FILE_VIEW,
            DE_OBJECT_TYPE_HGDIOBJ,
            DE_OBJECT_TYPE_HDC,
            DE_OBJECT_TYPE_HCOLORSPACE,
            DE_OBJECT_TYPE_HENHMETAFILE,
            DE_OBJECT_TYPE_HMETAFILE,
            DE_OBJECT_TYPE_HICON,
            DE_OBJECT_TYPE_HCURSOR
        };

        public enum DeEnumObjectType2
        {
            DE_OBJECT_TYPE2_NONE = 0
        };

        #endregion


        #region External Interfaces

        /// <summary>
        /// With InterfaceIsIUnknown, calls on this interface and the ones below go through the
        /// vtable in declaration order after the IUnknown methods, so adding or reordering members
        /// breaks every call from that point on.
        /// </summary>
        [ComImport, Guid("AD589745-20CD-4a46-AD59-237C21DF4289"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDeGlobalListener {
            void OnStartDebugging();
        }

        [ComImport, Guid("5F570DAC-03E2-4a00-BBCC-02CFC46577B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDeNewObjectCallback {
            void OnNewObject(IDeObject pObject);
            /// <summary>
            /// Strings on these COM interfaces are marshalled as BSTR by default.
            /// </summary>
            void OnInfo(string Message);
            void OnProgress(int nCurrent, int nTotal);
            void OnFinished();
        } ;

        [ComImport, Guid("6EB212BE-066A-4af6-88E3-9833F945605E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDeObject {
            DeEnumObjectType get_Type();
            DeEnumObjectType2 get_Type2();
            /// <summary>
            /// The value is 64 bits wide whatever get_Is32BitProcess reports, so values from a
            /// 32-bit process fit without truncation.
            /// </summary>
            ulong get_Value();
            IDeStackTrace get_StackTrace();
            bool get_Is32BitProcess();
        }

        [ComImport, Guid("6ADF1EE5-961B-4769-A065-665DB075F8D4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDeStackEntry {
            ulong get_Address();
            string get_Name();
            string get_FunctionName();
            string get_SourceFilePath();
            int get_SourceFileLine();
            string get_ModulePath();
        } ;

        [ComImport, Guid("6C939F2F-47CA-4349-BD3C-E4C6531046ED"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDeStackTrace {
            int get_Count();
            IDeStackEntry get_Item(int nItem);
        } ;

        #endregion
    } ;
}
