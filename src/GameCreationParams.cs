/*
 * Groups a game's name with lists of platforms, obstacles, integer gaps and per-level settings;
 * each list stays null until assigned.
 */
using System.Collections.Generic;
namespace Calleza
{
	public class GameCreationParams
	{
		public string GameName { get; set; }
		public List<PlatformParams> ExistingPlatforms { get; set; }
		public List<Obstacle> ExistingObstracles { get; set; }
		public List<int> Gaps { get; set; }
		public List<LevelParams> Levels { get; set; }
		public GameCreationParams ()
		{
		}
	}
}
