/*
 * Holds the leak-monitoring options for the package's Deleaker options page: two monitoring
 * switches, one stack-display switch, and two filter switches, each paired with a list of names.
 * Every setter stores the value and then raises PropertyChanged with the property name, without
 * checking whether the value changed. The package subscribes in Initialize and re-raises each
 * notification to its own listeners. When a debugged program starts, it reads and writes
 * AskForLeakMonitoring and Enabled by name through DTE properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DeleakerSDK;
using Microsoft.VisualStudio.Shell;
using System.Runtime.Versioning;

namespace Velnofen.DeleakerVSPackage
{
    /// <summary>
    /// AutoDual and ComVisible expose the public properties through COM, which the DTE property
    /// lookups by category and page name rely on.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("82DCB2E5-A281-48b4-97B0-09DF6FEC6214")]
    [CLSCompliant(false), ComVisible(true)]
    public class SettingsPage : DialogPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Hidden from the grid, so only code changes it. When the user answers Yes to the
        /// start-of-debugging question, the package stores the opposite of the Always monitor leaks
        /// box here, so a ticked box stops the question from being asked again.
        /// </summary>
        private bool _AskForLeakMonitoring = true;
        [Browsable(false)]
        [Category("Settings")]
        [DisplayName("Ask for leak monitoring")]
        [Description("TODO")]
        public bool AskForLeakMonitoring { get { return _AskForLeakMonitoring; } set { _AskForLeakMonitoring = value; NotifyPropertyChanged("AskForLeakMonitoring"); } }

        /// <summary>
        /// Stored and announced like the other settings, and off by default.
        /// </summary>
        private bool _ShowFullStack = false;
        [Category("Settings")]
        [DisplayName("Show Full Stack")]
        [Description("If enabled, Deleaker displays full stack. Otherwise, only those entries are shown that correspond to user source code")]
        public bool ShowFullStack { get { return _ShowFullStack; } set { _ShowFullStack = value; NotifyPropertyChanged("ShowFullStack"); } }

        /// <summary>
        /// Read back each time a debugged program launches or resumes, to set the package's
        /// MonitoringEnabled and the SDK monitoring option. When the question is asked, the answer
        /// is written here first, so Yes gives true and No gives false.
        /// </summary>
        private bool _Enabled = true;
        [Category("Settings")]
        [DisplayName("Monitor Leaks")]
        [Description("If enabled, Deleaker automatically monitor a process being debugged by Visual Studio")]
        public bool Enabled { get { return _Enabled; } set { _Enabled = value; NotifyPropertyChanged("Enabled"); } }

        /// <summary>
        /// Switch for the FunctionsToSkip list; turning it off leaves the list contents untouched.
        /// </summary>
        private bool _SkipFunctionsToSkip = true;
        [Category("Filters")]
        [DisplayName("Skip Known Exceptions")]
        [Description("If enabled, Deleaker hides known leaks (produced by CRT, MFC and others)")]
        public bool SkipFunctionsToSkip { get { return _SkipFunctionsToSkip; } set { _SkipFunctionsToSkip = value; NotifyPropertyChanged("SkipFunctionsToSkip"); } }

        /// <summary>
        /// Default names, one of them a qualified C++ member. The getter hands out this same array,
        /// so editing its elements in place changes the setting without raising PropertyChanged;
        /// only assigning a new array notifies listeners.
        /// </summary>
        private string[] _FunctionsToSkip = new string[]
        {
            "_ioinit",
            "_wsetenvp",
            "_setenvp",
            "_wsetargv",
            "_setargv",
            "_setmbcp",
            "_heap_init",
            "__onexitinit",
            "_mtinit",
            "pre_cpp_init",
            "AFX_MODULE_STATE::AFX_MODULE_STATE"
        };
        /// <summary>
        /// The named converter controls how the array is shown and parsed in the grid.
        /// </summary>
        [Category("Exceptions")]
        [DisplayName("Functions")]
        [Description("Functions that should be excluded because they produce known leaks")]
        [TypeConverter(typeof(StringArrayConverter))]
        public string[] FunctionsToSkip { get { return _FunctionsToSkip; } set { _FunctionsToSkip = value; NotifyPropertyChanged("FunctionsToSkip"); } }

        /// <summary>
        /// Switch for the IntermediateModules list, on by default.
        /// </summary>
        private bool _SkipExternalLeaks = true;
        [Category("Filters")]
        [DisplayName("Skip External Leaks")]
        [Description("If enabled, Deleaker filters out those leaks which is not produced by source code of current projects")]
        public bool SkipExternalLeaks { get { return _SkipExternalLeaks; } set { _SkipExternalLeaks = value; NotifyPropertyChanged("SkipExternalLeaks"); } }

        /// <summary>
        /// Default module file names, given without paths and in mixed case. The same in-place
        /// editing caveat as FunctionsToSkip applies.
        /// </summary>
        private string[] _IntermediateModules = new string[]
        {
            "mfc100.dll",
            "mfc100d.dll",
            "mfc100u.dll",
            "mfc100ud.dll",
            "mfc110.dll",
            "mfc110d.dll",
            "mfc110u.dll",
            "mfc110ud.dll",
            "mfc120.dll",
            "mfc120d.dll",
            "mfc120u.dll",
            "mfc120ud.dll",
            "mfc40.dll",
            "mfc40u.dll",
            "mfc42.dll",
            "mfc42u.dll",
            "mfc71.dll",
            "mfc71d.dll",
            "mfc71u.dll",
            "mfc71ud.dll",
            "mfc80.dll",
            "mfc80d.dll",
            "mfc80u.dll",
            "mfc80ud.dll",
            "mfc90.dll",
            "mfc90d.dll",
            "mfc90u.dll",
            "mfc90ud.dll",
            "mfcm100.dll",
            "mfcm100d.dll",
            "mfcm100u.dll",
            "mfcm100ud.dll",
            "mfcm110.dll",
            "mfcm110d.dll",
            "mfcm110u.dll",
            "mfcm110ud.dll",
            "mfcm120.dll",
            "mfcm120d.dll",
            "mfcm120u.dll",
            "mfcm120ud.dll",
            "mfcm80.dll",
            "mfcm80d.dll",
            "mfcm80u.dll",
            "mfcm80ud.dll",
            "mfcm90.dll",
            "mfcm90d.dll",
            "mfcm90u.dll",
            "mfcm90ud.dll",
            "msvcm80.dll",
            "msvcm80d.dll",
            "msvcm90.dll",
            "msvcm90d.dll",
            "msvcp100.dll",
            "msvcp100d.dll",
            "msvcp110.dll",
            "msvcp110d.dll",
            "msvcp110_clr0400.dll",
            "msvcp120.dll",
            "msvcp120d.dll",
            "msvcp60.dll",
            "msvcp71.dll",
            "msvcp71d.dll",
            "msvcp80.dll",
            "msvcp80d.dll",
            "msvcp90.dll",
            "msvcp90d.dll",
            "msvcr100.dll",
            "msvcr100d.dll",
            "msvcr100_clr0400.dll",
            "msvcr110.dll",
            "msvcr110d.dll",
            "msvcr110_clr0400.dll",
            "msvcr120.dll",
            "msvcr120d.dll",
            "msvcr71.dll",
            "msvcr71d.dll",
            "msvcr80.dll",
            "msvcr80d.dll",
            "msvcr90.dll",
            "msvcr90d.dll",
            "msvcrt.dll",
            "msvcrt20.dll",
            "msvcrt40.dll",
            "atl.dll",
            "atl100.dll",
            "atl110.dll",
            "ATL80.dll",
            "ATL90.dll"
        };
        [Category("Filters")]
        [DisplayName("Intermediate Modules")]
        [Description("When Deleaker decides whether a leak is external or not, it checks modules in the stack one by one trying to find a module produced by one of projects from currently loaded solution. " +
                     "If such module is found immediately, this is internal leak. But if there are some other modules above a project's module, the question is what modules are allowed to consider the leak as internal. " +
                     "Deleaker calls such modules \"intermediate modules\". " +
                     "For example, MFC DLLs are intermediate modules, because often C++ code allocates memory calling MFC DLL.")]
        [TypeConverter(typeof(StringArrayConverter))]
        public string[] IntermediateModules { get { return _IntermediateModules; } set { _IntermediateModules = value; NotifyPropertyChanged("IntermediateModules"); } }


        /// <summary>
        /// Raised after the backing field is set, so handlers read the new value. It fires even
        /// when the same value is assigned again.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies clients that a property value has changed.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property used to notify listeners.</param>
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the notification is skipped, but the value
            // is still stored.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
