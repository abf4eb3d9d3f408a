namespace Common
{
    /// <summary>
    /// Variant table of user data (named and indexed slots holding DataTable.Value); the same
    /// table as DataTableEx under the name owners of user data use.
    /// </summary>
    public class DataTable : DataTableEx
    {
    }
}
