/// <summary>
/// Google Play Games ids of the achievements.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// "achievement_{group}_{step}" for Achievement{group}_{step}; null for a value that is not an
    /// achievement.
    /// </summary>
    public static string GetAchieveID(Achievement a)
    {
        if (!System.Enum.IsDefined(typeof(Achievement), a))
            return null;

        int index = (int)a - (int)Achievement.Achievement1_1;
        return string.Format("achievement_{0}_{1}", index / 5 + 1, index % 5 + 1);
    }
}
