/*
 * Configures one obstacle used by GameReactiveAssets: unscaled position and size, behavior,
 * points, visibility, animation images and movement settings. Visible is also set to false at run
 * time to hide the obstacle.
 */
using System.Collections.Generic;
namespace Calleza
{
	public class Obstacle
	{
		public int ObsracleNumber { get; set; }
		public string Name { get; set; }
		public int StartX { get; set; }
		public int StartY { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public ObstacleBehavior Behavior { get; set; }
		public int Points { get; set; }
		public bool Visible { get; set; }
		/// <summary>
		/// Must hold at least one name, since every handler indexes the loaded frames.
		/// </summary>
		public List<string> Images { get; set; }
		public bool IsMovable { get; set; }
		public bool IsVerticalMovement { get; set; }
		/// <summary>
		/// Serves both as the vertical patrol range and as the step limit for rising after
		/// InitiateInvisible.
		/// </summary>
		public int MaxVirticleDisplacement { get; set; }
		public bool IsHorizontalMovement { get; set; }
		public List<string> RightImages { get; set; }
		public int HorizantalDispacement { get; set; }
		public bool InitialLeftDirection { get; set; }
		public bool InitialTopDirection { get; set; }
		public int FrameRefreshRate { get; set; }
		public int Speed { get; set; }
		public Obstacle ()
		{
		}
	}
}
