/*
 * Holds an actor's settings: running, falling and jumping image lists, a standing image, start
 * position, speeds and tuning values. Level passes one to the Actor constructor.
 */
using System.Collections.Generic;

namespace Calleza
{
	public class ActorParams
	{
	    public string Name { get; set; }
		public List<string> RunningImages { get; set; }
		public List<string> FallImages { get; set; }
		public List<string> JumpImages { get; set; }
		public string StandImage { get; set; }
	    public int StartX { get; set; }
	    public int StartY { get; set; }
	    public int Speed { get; set; }
		public int VerticalSpeed { get; set; }
		public int RefreshFrame { get; set; }
		public float MutiplicationFactor { get; set; }
		public int TapScope { get; set; }
	    public ActorParams ()
		{
		}
	}
}
