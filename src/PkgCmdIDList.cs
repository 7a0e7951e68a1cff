namespace Velnofen.DeleakerVSPackage
{
    /// <summary>
    /// Constants are used here: menus (see DeleakerVSPackage.cs and VSPackage.vsct) and other command.
    /// </summary>
    internal static class PkgCmdIDList
    {
        /// <summary>
        /// These ids must match the command ids declared for the menus in the command table, or the
        /// menu items will not reach their handlers.
        /// </summary>
        public const uint cmdidDeleaker = 0x100;
        public const uint cmdidDeleakerObjects = 0x101;
        public const uint cmdidDeleakerOptions = 0x103;
        public const uint cmdidDeleakerBuy = 0x104;
        public const uint cmdidDeleakerHomePage = 0x105;
    };
}
