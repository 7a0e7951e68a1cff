using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace Velnofen.DeleakerVSPackage
{
	using EnvDTE;

	/// <summary>
	/// Helpers that read the open solution through DTE and the IVsHierarchy tree.
	/// </summary>
	class VSUtils
	{
		/// <summary>
		/// Get a list of output pathes (PrimaryOutput property) for all configurations for all VC++ projects in current solution
		/// </summary>
		/// <returns></returns>
		static public List<string> GetProjectOutputs()
		{
			// We use Reflection API to avoid direct dependency on Microsoft.VisualCPP.Project.dll

			Assembly VCProjectEngine = Assembly.Load("Microsoft.VisualStudio.VCProjectEngine");
			Type VCProject_Type = VCProjectEngine.GetType("Microsoft.VisualStudio.VCProjectEngine.VCProject");
			PropertyInfo VCProject_Configurations_PropertyInfo = VCProject_Type.GetProperty("Configurations");
			// Returns null, not an empty list, here, so callers must check for null.
			if(null == VCProject_Configurations_PropertyInfo)
				return null;
			Type IVCCollection_Type = VCProjectEngine.GetType("Microsoft.VisualStudio.VCProjectEngine.IVCCollection");
            System.Reflection.MethodInfo IVCCollection_Item_MethodInfo = IVCCollection_Type.GetMethod("Item");
			PropertyInfo IVCCollection_Count_PropertyInfo = IVCCollection_Type.GetProperty("Count");
			Type VCConfiguration_Type = VCProjectEngine.GetType("Microsoft.VisualStudio.VCProjectEngine.VCConfiguration");
			PropertyInfo VCConfiguration_PrimaryOutput_PropertyInfo = VCConfiguration_Type.GetProperty("PrimaryOutput");

			List<string> Files = new List<string>();

			DTE DTE = (DTE)Package.GetGlobalService(typeof(SDTE));
			foreach(Project Project in DTE.Solution.Projects)
			{
				// Projects without a ConfigurationManager are skipped.
				if(Project.ConfigurationManager == null)
					continue; // If current project isn't VC++ then skip to next project

				try
				{
					// GetValue on an object that is not a VCProject throws TargetException, which
					// the catch below turns into a skip.
					object VCConfigurations = VCProject_Configurations_PropertyInfo.GetValue(Project.Object, null);
					if(VCConfigurations == null)
						continue;
					int ConfigurationsCount = (int)IVCCollection_Count_PropertyInfo.GetValue(VCConfigurations, null);
					// IVCCollection indexes from 1, so items run from 1 to Count.
					for(int i = 1; i <= ConfigurationsCount; i++)
					{
						object VCConfiguration = IVCCollection_Item_MethodInfo.Invoke(VCConfigurations, new object[] { i });
						string PrimaryOutput = VCConfiguration_PrimaryOutput_PropertyInfo.GetValue(VCConfiguration, null) as string;
						// Lower-cased so that callers can compare paths without regard to case.
						Files.Add(PrimaryOutput.ToLowerInvariant());
					}
				} catch(TargetException)
				{
					// If the current project isn't VC++ then let's skip to the next project 
					continue;
				}
			}

			return Files;
		}

		/// <summary>
		/// Get a list of all file pathes in the current solution
		/// </summary>
		/// <returns></returns>
		static public List<string> GetSolutionFiles()
		{
			// Returns an empty list, never null, when no solution is open.
			List<string> SolutionFiles = new List<string>();
			DTE DTE = (DTE)Package.GetGlobalService(typeof(SDTE));
			if(false == DTE.Solution.IsOpen)
				return SolutionFiles;
			// The solution object is itself the root hierarchy.
			IVsSolution SolutionObject = (IVsSolution)DeleakerVSPackage._Package.GetService_(typeof(SVsSolution));
			IVsHierarchy hier = SolutionObject as IVsHierarchy;
			if(hier != null)
			{
				EnumHierarchyItems(hier, (uint)VSConstants.VSITEMID.Root, 0, true, true, SolutionFiles);
			}
			return SolutionFiles;
		}


		/// <summary>
		/// Depth-first walk that adds each node's canonical name, lower-cased. Nested hierarchies
		/// are walked in place of their host node.
		/// </summary>
		private static void EnumHierarchyItems(IVsHierarchy hierarchy, uint itemid, int recursionLevel, bool hierIsSolution, bool visibleNodesOnly, List<string> SolutionFiles)
		{
			// NOTE: hierarchy could be a project, or any other kind of hierarchy, such as an SUBPROJECT
			// sample hierarchy.

			int hr;
			IntPtr nestedHierarchyObj;
			uint nestedItemId;
			Guid hierGuid = typeof(IVsHierarchy).GUID;

			// Check first if this node is a nested hierarchy.
			hr = hierarchy.GetNestedHierarchy(itemid, ref hierGuid, out nestedHierarchyObj, out nestedItemId);
			if(hr == VSConstants.S_OK && IntPtr.Zero != nestedHierarchyObj)
			{
				IVsHierarchy nestedHierarchy = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(nestedHierarchyObj) as IVsHierarchy;
				// Release balances the reference returned by GetNestedHierarchy, and the managed
				// wrapper keeps its own.
				System.Runtime.InteropServices.Marshal.Release(nestedHierarchyObj);
				// The nested item is walked at the same recursionLevel, with hierIsSolution false.
				if(nestedHierarchy != null)
				{
					// Recursive call into this function...
					EnumHierarchyItems(nestedHierarchy, nestedItemId, recursionLevel, false, visibleNodesOnly, SolutionFiles);
				}
			} else
			{
				string FileName;
				// A node without a canonical name adds nothing, but its children are still walked.
				if(hierarchy.GetCanonicalName(itemid, out FileName) == VSConstants.S_OK)
				{
					SolutionFiles.Add(FileName.ToLowerInvariant());
				}

				// Get the first child node of the current hierarchy being walked
				recursionLevel++; // we are actually descending, after all.  =) 
				object pvar;
				// Visible children are used when visibleNodesOnly is set, or on the first level
				// below the solution root.
				hr = hierarchy.GetProperty(itemid, (visibleNodesOnly || hierIsSolution && recursionLevel == 1) ?
				(int)__VSHPROPID.VSHPROPID_FirstVisibleChild :
				(int)__VSHPROPID.VSHPROPID_FirstChild, out pvar);
				// Failure codes throw here, so the S_OK test below filters out only other success
				// codes.
				ErrorHandler.ThrowOnFailure(hr);
				if(hr == VSConstants.S_OK)
				{
					// Convert the object returned (a VARIANT) to an itemid
					uint resultingItemId = GetItemId(pvar);
					// VSITEMID_NIL ends the sibling chain.
					while(resultingItemId != VSConstants.VSITEMID_NIL)
					{
						// Recursive call for the resulting node
						EnumHierarchyItems(hierarchy, resultingItemId, recursionLevel, false, visibleNodesOnly, SolutionFiles);

						// Get sibling
						hr = hierarchy.GetProperty(resultingItemId, (visibleNodesOnly || hierIsSolution && recursionLevel == 1) ?
							(int)__VSHPROPID.VSHPROPID_NextVisibleSibling :
							(int)__VSHPROPID.VSHPROPID_NextSibling, out pvar);
						if(hr == VSConstants.S_OK)
						{
							resultingItemId = GetItemId(pvar);
						} else
						{
							// A failure throws, so the break is reached only on a non-S_OK success
							// code.
							ErrorHandler.ThrowOnFailure(hr);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// An item id VARIANT may arrive boxed as any of several integer types. Casts keep the
		/// bits, e.g. int -2 becomes 0xFFFFFFFE. Null or any other type yields NIL.
		/// </summary>
		static private uint GetItemId(object pvar)
		{
			if(pvar == null)
				return VSConstants.VSITEMID_NIL;
			if(pvar is int)
				return (uint)(int)pvar;
			if(pvar is uint)
				return (uint)pvar;
			if(pvar is short)
				return (uint)(short)pvar;
			if(pvar is ushort)
				return (ushort)pvar;
			if(pvar is long)
				return (uint)(long)pvar;
			return VSConstants.VSITEMID_NIL;
		}
	}
}
