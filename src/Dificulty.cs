/// <summary>
/// The difficulty chosen in the options; DifficultyManager maps each to a preset.
/// </summary>
public enum Dificulty
{
    VERYEASY,
    EASY,
    MEDIUM,
    HARD,
    VERYHARD
}
