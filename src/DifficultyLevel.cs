/// <summary>
/// Holds one difficulty's tuning values, read by Level through GetCurrentDifficultyLevel.
/// </summary>
public class DifficultyLevel
{

    public int MaxNoOfCars { get; set; }

    public float LootTimer { get; set; }

    public float TimeScale { get; set; }

    public int PointMultiplier { get; set; }

}
