/*
 * Describes one level: its number, the X bounds handed to the actor, platforms, actor settings,
 * background, obstacles, and image names for the level end, next level and failure screens.
 */
using System.Collections.Generic;
namespace Calleza
{
	public class LevelParams
	{
		public int LevelNumber { get; set; }
		public int StartLevelX { get; set; }
		public int EndLevelX { get; set; }
		public List<PlatformParams> Platforms { get; set; }
		public ActorParams ActorParams { get; set; }
	    public string BackGroundImage { get; set; }
		public List<Obstacle> Obstacles { get; set; }
		public string LevelEndImage { get; set; }
		public string NextLevelImage { get; set; }
		public string LevelFailedImage { get; set; }
		public LevelParams ()
		{
		}
	}
}
