namespace Rfe
{
    /// <summary>
    /// Allows the user to get the current display information
    /// on an RF Explorer.
    /// </summary>
    public class ScreenData
    {
        /// <summary>
        /// Has no state and no members beyond this empty constructor.
        /// </summary>
        public ScreenData()
        {

        }
    }
}
