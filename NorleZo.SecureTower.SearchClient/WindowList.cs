/*
 * Declares a delegate that takes a sender and a parameter and returns a boolean.
 */
namespace NorleZo.SecureTower.SearchClient
{
    public delegate bool ExecuteEventHandler(object sender, object param);
}
