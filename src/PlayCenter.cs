using Prime31;

/// <summary>
/// Google Play Games sign-in and achievements, handed on to PlayGameServices.
/// </summary>
public static class PlayCenter
{
    public static bool IsSignedIn()
    {
        return PlayGameServices.isSignedIn();
    }

    public static void Authenticate()
    {
        PlayGameServices.authenticate();
    }

    public static void SignOut()
    {
        PlayGameServices.signOut();
    }

    public static void IncrementAchievement(string id, int steps)
    {
        PlayGameServices.incrementAchievement(id, steps);
    }
}
