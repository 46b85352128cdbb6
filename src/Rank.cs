using System;

/// <summary>
/// The player's rank, saved under "Rank". A new rank is announced through rankChanged.
/// </summary>
public static class Rank
{
    public static event Action rankChanged;

    public static int rank
    {
        get
        {
            return UserPrefs.GetInt("Rank", 0);
        }
        set
        {
            if (value != rank)
            {
                UserPrefs.SetInt("Rank", value);
                if (rankChanged != null)
                {
                    rankChanged();
                }
            }
        }
    }
}
