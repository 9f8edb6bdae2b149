/*
 * Holds progress: highest level played, a score, and integer-keyed scores.
 */
using System.Collections.Generic;
namespace Calleza
{
	public class GameData
	{
		public int MaxPlayedLevelNumber { get; set; }
		public int Score { get; set; }
		public Dictionary<int,int> LevelScores { get; set;}
		public GameData ()
		{
		}
	}
}
