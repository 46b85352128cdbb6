/// <summary>
/// Settings the game would fetch from its server, which is not reached; the defaults stand.
/// </summary>
public class OnlineSettings
{
    [System.Serializable]
    public class Settings
    {
        // Push notification delays in seconds: one day, three days and a week.
        public int dailyBonusPushInterval = 86400;
        public int recall1PushInterval = 259200;
        public int recall2PushInterval = 604800;
    }

    public Settings settings = new Settings();

    private static OnlineSettings _ins;
    public static OnlineSettings ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = new OnlineSettings();
            }
            return _ins;
        }
    }
}
