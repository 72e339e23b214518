// Stand-in for the instrument software's shared utilities.
namespace CaliperLifeSciences.Maestro.SharedModules
{
    public static class MaestroUtilities
    {
        /// <summary>Seconds as "hh:mm:ss".</summary>
        public static string LongToTimeString(long seconds)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
    }
}
