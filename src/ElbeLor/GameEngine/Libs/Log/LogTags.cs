/*
 * Tag names that LogManager.Debug prints in brackets before messages.
 */
namespace ElbeLor.GameEngine.Libs.Log
{
    public static class LogTags
    {
        public const string GENERAL = "GENERAL";
    }
}
