/*
 * Declares two enums: display resolution tiers and the player's last result state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calleza
{
    public enum Resolution
    {
        Low,
        Medium,
        High
    }

    /// <summary>
    /// None, plus Failed, Passed and GameOver outcomes.
    /// </summary>
    public enum LastPlayerState
    {
        None,
        Failed,
        Passed,
        GameOver
    }
}
