using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Velnofen.DeleakerVSPackage;
using Microsoft.VisualStudio.Shell.Interop;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage {
	/// <summary>
	/// This class implements the tool window exposed by this package and hosts a user control.
	///
	/// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
	/// usually implemented by the package implementer.
	///
	/// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
	/// implementation of the IVsWindowPane interface.
	/// </summary>
	[Guid(GuidList.guidObjectsToolWindowPersistanceString)]
	public class ObjectsToolWindow : ToolWindowPane {
		private ObjectsControl control;
		/// <summary>
		/// Standard constructor for the tool window.
		/// </summary>
        public ObjectsToolWindow() :
            base(null)
        {
            // Set the window title reading it from the resources.
            this.Caption = Resources.ObjectsToolWindowTitle;
            string UserName;
            // The caption gets " - Registered to: name" only when the SDK call returns true.
            if(NativeMethods.DeleakerSDK_GetRegisteredUserName(out UserName))
            {
                this.Caption += " - Registered to: " + UserName;
            }

            // Created here so that Window and CollectAllocatedObjectsAsync never see a null
            // control.
            control = new ObjectsControl();
        }

        /// <summary>
		/// This property returns the handle to the user control that should
		/// be hosted in the Tool Window.
		/// </summary>
		override public System.Windows.Forms.IWin32Window Window {
			get {
				return control;
			}
		}

        /// <summary>
        /// Forwards to the hosted control.
        /// </summary>
        public void CollectAllocatedObjectsAsync()
        {
            control.CollectAllocatedObjectsAsync();
        }
	}
}
