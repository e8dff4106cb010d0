namespace Lorsavik.Web.Flow
{
    /// <summary>
    /// An enum store location operation
    /// </summary>
    public enum StoreLocationOperation
    {
        /// <summary>
        /// Loaded is location
        /// </summary>
        Load,

        /// <summary>
        /// Stored its location
        /// </summary>
        Store,

        /// <summary>
        /// Deleted its location
        /// </summary>
        Delete
    }
}
