/// <summary>
/// Holds fixed integer settings for practice drills at three levels (novice, intermediate,
/// advance), plus boss match token counts. Each drill kind has one attempt cap and one required
/// score per level, paired by matching name prefixes. These kinds are timing, timing 2, placement,
/// service, service 2 and a second placement drill. Because they are const, the values are compiled
/// into the code that reads them, so changes take effect only once that code is rebuilt.
/// </summary>
public static class PracticeConfig
{
    // Drill maximum attempts: once these many balls are spent, the drill is judged.
    public const int noviceTimingMaxAttempts = 15;
    /// <summary>
    /// Timing 2 caps are small (1, 2 and 3 by level), while their required scores are 15, 25 and
    /// 35, so a pass needs more than one point per attempt.
    /// </summary>
    public const int noviceTiming2MaxAttempts = 1;
    public const int novicePlacementMaxAttempts = 15;
    public const int noviceServiceMaxAttempts = 10;
    public const int noviceService2MaxAttempts = 10;

    public const int intermediateTimingMaxAttempts = 20;
    public const int intermediateTiming2MaxAttempts = 2;
    public const int intermediatePlacementMaxAttempts = 15;
    public const int intermediateServiceMaxAttempts = 6;
    public const int intermediateService2MaxAttempts = 10;

    public const int advanceTimingMaxAttempts = 15;
    public const int advanceTiming2MaxAttempts = 3;
    public const int advancePlacementMaxAttempts = 15;
    public const int advanceServiceMaxAttempts = 6;
    public const int advanceService2MaxAttempts = 10;

    // Drill required scores: minimum score needed to pass the corresponding drill.
    public const int noviceTimingRequiredScore = 2;
    public const int noviceTiming2RequiredScore = 15;
    public const int novicePlacementRequiredScore = 5;
    public const int noviceServiceRequiredScore = 3;
    public const int noviceService2RequiredScore = 3;

    public const int intermediateTimingRequiredScore = 5;
    public const int intermediateTiming2RequiredScore = 25;
    public const int intermediatePlacementRequiredScore = 10;
    /// <summary>
    /// Intermediate service needs fewer points (2) than novice service (3), with a 6-ball cap
    /// instead of 10.
    /// </summary>
    public const int intermediateServiceRequiredScore = 2;
    public const int intermediateService2RequiredScore = 5;

    public const int advanceTimingRequiredScore = 5;
    public const int advanceTiming2RequiredScore = 35;
    public const int advancePlacementRequiredScore = 10;
    public const int advanceServiceRequiredScore = 5;
    public const int advanceService2RequiredScore = 8;

    // Second placement drill attempt cap.
    public const int novice2PlacementMaxAttempts = 10;
    public const int intermediate2PlacementMaxAttempts = 10;
    /// <summary>
    /// Advance is the only level whose second placement cap differs from 10, at 11.
    /// </summary>
    public const int advance2PlacementMaxAttempts = 11;

    // Second placement drill pass thresholds.
    public const int novice2PlacementRequiredScore = 4;
    public const int intermediate2PlacementRequiredScore = 3;
    public const int advance2PlacementRequiredScore = 10;

    // Boss Match tokens per level.
    public const int noviceBossMatchTokens = 6;
    public const int intermediateBossMatchTokens = 1;
    public const int advanceBossMatchTokens = 1;
    public const int finalBossMatchTokens = 2;
}
