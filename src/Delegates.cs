/*
 * Callback signatures for score changes, level results and level selection.
 */
namespace Calleza
{
    public delegate void UpdateScoreDelegate(int points);
    public delegate void LevelFinished();
    public delegate void LevelFailed();
    public delegate void SelectedLevel(int level);
}
