/// <summary>
/// Holds ten string constants, six achievement IDs and four leaderboard IDs, in a static class with
/// no state or methods.
/// </summary>
public static class GPcs 
{
    /// <summary>
    /// As const fields, these values are compiled into every assembly that uses them, so changing
    /// one requires rebuilding those assemblies.
    /// </summary>
    public const string achievement_3 = "ACHIEVEMENT_3_ID";
    public const string achievement_4 = "ACHIEVEMENT_4_ID";
    public const string achievement_5 = "ACHIEVEMENT_5_ID";
    public const string achievement_6 = "ACHIEVEMENT_6_ID";
    public const string leaderboard_island = "LEADERBOARD_ISLAND_ID";
    public const string leaderboard_desert = "LEADERBOARD_DESERT_ID";
    public const string leaderboard_iceberg = "LEADERBOARD_ICEBERG_ID";
    public const string leaderboard_best_pilots = "LEADERBOARD_BEST_PILOTS_ID";

    public const string achievement_1 = "ACHIEVEMENT_1_ID";
    public const string achievement_2 = "ACHIEVEMENT_2_ID";

}
