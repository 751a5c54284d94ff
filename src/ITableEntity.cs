namespace Ixtelio
{
    /// <summary>
    /// Contract shared by all stored entities, so code can handle rows by Id without knowing their
    /// concrete type.
    /// </summary>
    public interface ITableEntity
    {
        //Id automatically assigned by database
        int Id { get; set; }
    }
}
