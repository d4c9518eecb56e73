/*
 * Shared tuning values held as constants and static readonly fields. The camera and shadow use the
 * level offset, the trajectory handle uses the collider plane and spacing values, and the rounding
 * helpers use the digit count.
 */
using UnityEngine;

public static class GameConstants
{
    public static readonly Vector3 WORLD_CENTER = new Vector3(0f, 0f, 0f);
    
    public const float LINE_RENDERER_POINT_SPACING = 0.1f;
    public const float COLLIDER_Z_POSITION = -0.01f;
    public const float WATER_WHEEL_X_OFFSET = 25f;
    public const float WATER_WHEEL_Y_OFFSET = 20f;
    /// <summary>
    /// Subtracted from the saved level number before multiplying by -120 degrees, so level 1 gets
    /// no rotation and level 2 turns by -120.
    /// </summary>
    public const int LEVEL_OFFSET = 1;
    /// <summary>
    /// Passed to Math.Round as the number of decimal places, so 1.23456 becomes 1.235.
    /// </summary>
    public const int SIG_DIGITS = 3;
    public const float DELETE_OFFSET = 0.5f;

    public const float DIST_BETWEEN_ROOT_TRACE_POINTS = 0.3f;
    /// <summary>
    /// Presumably the fewest trace points a path needs before its trajectory can be steered.
    /// </summary>
    public const int MIN_PATH_LEN_FOR_TRAJECTORY_CONTROL = 3;
    public const float TRAJECTORY_CONTROL_DIST = 1.5f;
    public const float ROCK_FADE_RATE = 0.02f;

    // Stuff about the game balance

    public static readonly int[,]
        LEVEL_GROWTH_TARGETS = new int[,] {
            {2, 2, 3},
            {3, 4, 6},
            {2, 3, 4},
            {2, 4, 6},
            {3, 4, 5},
            {2, 3, 3},
            {2, 5, 6},
            {2, 3, 4},
            {3, 3, 5}
        };
}
