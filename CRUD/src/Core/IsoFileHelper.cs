namespace CRUD.Core
{
    /// <summary>
    /// Iso file helper.
    /// </summary>
    internal class IsoFileHelper
    {
    }
}
