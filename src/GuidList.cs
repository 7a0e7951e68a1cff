/*
 * Holds the GUID strings for the package, its command set and two tool windows, as constants that
 * attributes such as the Guid on ObjectsToolWindow can take.
 */
using System;

namespace Velnofen.DeleakerVSPackage
{
    static class GuidList
    {
        public const string guidDeleakerPkgString = "454df3fd-3b27-4d4f-a49d-e0f84319fc98";
        public const string guidDeleakerCmdSetString = "f3d3e781-66fb-434b-9cdc-d699581765d7";
        /// <summary>
        /// The Guid attribute of ObjectsToolWindow.
        /// </summary>
        public const string guidObjectsToolWindowPersistanceString = "9f99c792-068b-47aa-8023-af37ccf016cc";
        public const string guidStackToolWindowPersistanceString = "8C5E6838-5A80-41aa-8F50-78A98529822F";
        /// <summary>
        /// Parsed from the string above when the type is initialized, so both forms name the same
        /// GUID.
        /// </summary>
        public static readonly Guid guidDeleakerCmdSet = new Guid(guidDeleakerCmdSetString);
    };
}
