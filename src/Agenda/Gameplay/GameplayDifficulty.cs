namespace Agenda.Gameplay
{
    /// <summary>
    /// Difficulty chosen for a new game. The values index the difficulty toggles, the
    /// menu.newgame.difficulty_* keys and DifficultySetupInvoker's list.
    /// </summary>
    public enum GameplayDifficulty
    {
        Easy = 0,
        Normal = 1,
        Hard = 2
    }
}
