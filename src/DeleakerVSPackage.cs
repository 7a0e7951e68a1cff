using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DeleakerSDK;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Velnofen.DeleakerVSPackage
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.
    /// </para>
    /// <para>
    /// This package exposes a tool window with the list of objects leaked by the application being debugged,
    /// and an options page to let the user configure leak monitoring.
    /// </para>
    /// <para>
    /// To register this window in the Visual Studio, we need to use <see cref="ProvideToolWindowAttribute"/> with the class of window to be shown.
    /// </para>
    /// <para>
    /// To make the window visible while debugging and when a solution is open, each <see cref="ProvideToolWindowAttribute"/> has
    /// corresponding <see cref="ProvideToolWindowVisibilityAttribute"/>, that indicates the UICONTEXT to be active for this window to be visible.
    /// Reference: http://blogs.msdn.com/b/dr._ex/archive/2007/06/07/showing-a-tool-window-in-design-mode-only.aspx
    /// And UICONTEXT constants information: http://msdn.microsoft.com/en-us/library/aa379962.aspx
    /// </para>
    /// <para>
    /// There also several other attributes defined at the top of the <see cref="DeleakerVSPackage"/> class that are used to register
    /// this package into Visual Studio (GUID and editions supported by this package), to allow Visual Studio to autoload this package
    /// outside the context of specific commands and to add an options page to allow user configure the package behavior.
    /// </para>
    /// </remarks>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid(GuidList.guidDeleakerPkgString)]
    [ProvideAutoLoad(UIContextGuids80.Debugging)]
    [ProvideAutoLoad(UIContextGuids80.SolutionExists)]

    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource(1000, 1)]

    // Registers the object list tool window while debugging and when a solution is open.
    [ProvideToolWindow(typeof(ObjectsToolWindow), Style = VsDockStyle.Float, Width = 512, Height = 384, PositionX = 150, PositionY = 150)]
    [ProvideToolWindowVisibility(typeof(ObjectsToolWindow), UIContextGuids80.SolutionExists)]
    [ProvideToolWindowVisibility(typeof(ObjectsToolWindow), UIContextGuids80.Debugging)]

    [ProvideOptionPage(typeof(SettingsPage), "Deleaker", "Settings", 0, 0, true)]

    [ProvideLoadKey("Standard", "3.0.0.0", "Deleaker", "Velnofen", 113)]
    [InstalledProductRegistration(true, null, null, null)]
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\9.0")]
    public sealed class DeleakerVSPackage : Package, IVsInstalledProduct
    {
        /// <summary>
        /// Set by the constructor to the most recently created instance, so static callers reach
        /// the package without a service lookup; it stays null until Visual Studio constructs the
        /// package.
        /// </summary>
        public static DeleakerVSPackage _Package;
        /// <summary>
        /// Read when the debugger returns to design mode to decide whether the leak list is
        /// collected; OnEnterRunMode overwrites it from the "Enabled" setting at every launch or
        /// resume.
        /// </summary>
        public bool MonitoringEnabled { get; set; }
        private DebuggerEvents _DebuggerEvents;

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method we can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public DeleakerVSPackage()
        {
            // Assigned before any other work so that code reached during construction can already
            // use the static reference.
            _Package = this;
            MonitoringEnabled = true;
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));

            // The native SDK is initialised here, before the package is sited, so the registration
            // check below and later SDK calls run against an initialised library.
            NativeMethods.DeleakerSDK_Init(true);

            // Captured once per package instance; a registration made later in the same session is
            // not seen until the package is created again.
            Registered = NativeMethods.DeleakerSDK_IsRegistered();
        }

        /// <summary>
        /// Raised only through OnPropertyChanged, which forwards the caller's sender and arguments
        /// unchanged; with no subscribers the call does nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(sender, e);
        }

        #region Overriden Package Implementation

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            base.Initialize();

            _dte = (DTE)GetService(typeof(SDTE));
            // Kept in a field: the debugger events stay connected only while their object is referenced.
            _DebuggerEvents = _dte.Events.DebuggerEvents;
            _DebuggerEvents.OnEnterRunMode += new _dispDebuggerEvents_OnEnterRunModeEventHandler(OnEnterRunMode);
            _DebuggerEvents.OnEnterDesignMode += new _dispDebuggerEvents_OnEnterDesignModeEventHandler(OnEnterDesignMode);

            // Add our command handlers for the menu (commands must exist in the .vsct file)
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != mcs)
            {
                mcs.AddCommand(new MenuCommand(OnMenuShowObjects, new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerObjects)));
                mcs.AddCommand(new MenuCommand(OnMenuShowOptions, new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerOptions)));
                mcs.AddCommand(new MenuCommand(OnMenuBuy, new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerBuy)));
                mcs.AddCommand(new MenuCommand(OnMenuHomePage, new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerHomePage)));
            }

            // Listeners to the package's PropertyChanged hear the settings page change.
            SettingsPage Page = (SettingsPage)GetDialogPage(typeof(SettingsPage));
            Page.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Handler for the debugger returning to design mode; only a program ending or debugging
        /// being stopped triggers collection, so breaking into the debugger never does.
        /// </summary>
        public void OnEnterDesignMode(dbgEventReason Reason)
        {
            if (dbgEventReason.dbgEventReasonEndProgram == Reason || dbgEventReason.dbgEventReasonStopDebugging == Reason)
            {
                if (this.MonitoringEnabled)
                {
                    // Showing the window creates it on first use and throws NotSupportedException
                    // if it cannot be created, so the null check below only guards a pane of
                    // another type.
                    ObjectsToolWindow window = ShowObjectsToolWindow();
                    if (window != null)
                        window.CollectAllocatedObjectsAsync();
                }
            }
        }

        #endregion

        #region IVsDTESupport Members

        /// <summary>
        /// Reads a value from the "Deleaker" category of the automation Properties through the DTE
        /// object; the result is untyped, so callers cast it to the property's type.
        /// </summary>
        public object GetProperty(string Page, string Name)
        {
            Properties props = _dte.get_Properties("Deleaker", Page);
            return props.Item(Name).Value;
        }

        /// <summary>
        /// Writes through the same automation path as GetProperty, so the value lands on the
        /// options page itself and is visible to the next GetProperty call.
        /// </summary>
        public void SetProperty(string Page, string Name, object Value)
        {
            Properties props = _dte.get_Properties("Deleaker", Page);
            props.Item(Name).Value = Value;
        }

        #endregion

        public bool Registered = false;

        /// <summary>
        /// Handler for the debugger entering run mode; both a fresh launch and a resume after a
        /// break are handled, so the question can be asked again on every Go.
        /// </summary>
        public void OnEnterRunMode(dbgEventReason Reason)
        {
            if (dbgEventReason.dbgEventReasonLaunchProgram == Reason || dbgEventReason.dbgEventReasonGo == Reason)
            {
                // The cast assumes the option page property is a bool; a missing page or property
                // surfaces here as an exception.
                if ((bool)GetProperty("Settings", "AskForLeakMonitoring"))
                {
                    AskForMonitoringDialog dialog = new AskForMonitoringDialog();
                    if (DialogResult.Yes == dialog.ShowDialog())
                    {
                        this.MonitoringEnabled = true;
                        // Answering Yes with "Always monitor leaks" ticked stores false, so the
                        // question is not asked again; answering No leaves the setting unchanged,
                        // so the question returns next time.
                        SetProperty("Settings", "AskForLeakMonitoring", !dialog.checkBoxAlwaysMonitorLeaks.Checked);
                    }
                    else
                    {
                        this.MonitoringEnabled = false;
                    }
                    // A form shown modally is only hidden when it closes, so it is disposed here.
                    dialog.Dispose();

                    // The answer is stored as the "Enabled" option so that the line below, which
                    // always re-reads that option, sees it.
                    _Package.SetProperty("Settings", "Enabled", this.MonitoringEnabled);
                }

                // Re-read after the dialog so that the stored option, not the dialog answer, is
                // what reaches the native SDK; without a dialog this is the only source of the
                // value.
                this.MonitoringEnabled = (bool)_Package.GetProperty("Settings", "Enabled");
                // Passes the monitoring switch to the native SDK before the debugged program runs.
                NativeMethods.DeleakerSDK_EnableOption(NativeMethods.DEF_DELEAKERSDK_OPTION_MONITORING_ENABLED, this.MonitoringEnabled);
            }
        }

        #region IVsDTE Members

        private DTE _dte;
        #endregion

        #region Tool Window support
        /// <summary>
        /// Shows OBJECT LIST tool window
        /// </summary>
        /// <returns>Instance of Tool Window</returns>
        /// <exception cref="NotSupportedException">Cannot create tool window</exception>
        public ObjectsToolWindow ShowObjectsToolWindow()
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance is the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = this.FindToolWindow(typeof(ObjectsToolWindow), 0, true);
            // FindToolWindow with create set to true should always return a pane, so a null pane
            // or frame means creation failed.
            if ((null == window) || (null == window.Frame))
            {
                throw new NotSupportedException(Resources.CanNotCreateWindow);
            }

            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            // Converts a failing HRESULT from Show into an exception rather than returning a
            // window that is not on screen.
            ErrorHandler.ThrowOnFailure(windowFrame.Show());

            // Returns null if the pane registered under this type is not an ObjectsToolWindow,
            // which callers must check.
            return window as ObjectsToolWindow;
        }

        /// <summary>
        /// Makes the protected GetService of Package reachable from other classes.
        /// </summary>
        public object GetService_(Type serviceType)
        {
            return GetService(serviceType);
        }

        #endregion Tool Window support

        #region Menus event handlers
        /// <summary>
        /// This function is the callback used to execute a command when the Deleaker/Objects menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void OnMenuShowObjects(object sender, EventArgs e)
        {
            ShowObjectsToolWindow();
        }

        /// <summary>
        /// This function is the callback used to execute a command when the Deleaker/Options menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void OnMenuShowOptions(object sender, EventArgs e)
        {
            // Opens Tools > Options at the page registered by ProvideOptionPage for SettingsPage.
            ShowOptionPage(typeof(SettingsPage));
        }

        /// <summary>
        /// This function is the callback used to execute a command when the Deleaker/Buy menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void OnMenuBuy(object sender, EventArgs e)
        {
            // Process.Start with a URL opens it through the shell in the default browser.
            Process.Start("http://www.vendor.example/order.html");
        }

        /// <summary>
        /// This function is the callback used to execute a command when the Deleaker/Home Page menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void OnMenuHomePage(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/");
        }
        #endregion

        #region IVsInstalledProduct Members

        /// <summary>
        /// A zero bitmap id is returned, so no splash image is supplied.
        /// </summary>
        public int IdBmpSplash(out uint pIdBmp)
        {
            pIdBmp = 0;
            return VSConstants.S_OK;
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            // Resource id of the About box icon; it must match an icon resource in the package
            // resources.
            pIdIco = 400;
            return VSConstants.S_OK;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = Resources.ProductName;
            return VSConstants.S_OK;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = Resources.ProductDetails;
            return VSConstants.S_OK;
        }

        public int ProductID(out string pbstrPID)
        {
            pbstrPID = Resources.ProductId;
            return VSConstants.S_OK;
        }

        #endregion
    }
}
