/*
 * Holds the app's run state; the Stop test expects IsStopped.
 */
namespace RFCoordinator.Models
{
    public enum AppState
    {
        IsStopped
    }
}
