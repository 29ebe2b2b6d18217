namespace ElbeLor.GameEngine.Libs.Log
{
    public static class LogManager
    {
        /// <summary>
        /// Logs the message through Debug.Log behind its tag, e.g. "[GENERAL] progress0.9".
        /// </summary>
        public static void Debug(string tag, string message)
        {
            UnityEngine.Debug.Log("[" + tag + "] " + message);
        }
    }
}
