/*
 * Contract for a type that raises InsertRequested with InsertRequestedEventArgs.
 */
namespace TagAccess.UI
{
    public interface IRequestInsert
    {
        event System.EventHandler<InsertRequestedEventArgs> InsertRequested;
    }
}
