// Marks a spawner that spawns in waves.
public interface ISpawnByWave {
}
