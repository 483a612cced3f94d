/// <summary>
/// Marks a spawner that spawns in waves.
/// </summary>
public interface ISpawnByWave {
}
