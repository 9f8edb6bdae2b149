/*
 * Holds a player's position and size as integers.
 */
namespace Calleza
{
	public class PlayerParams
	{
		public int PosX { get; set; }
		public int PosY { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public PlayerParams ()
		{
		}
	}
}
