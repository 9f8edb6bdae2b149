/*
 * Gives a platform's unscaled position, size and texture name; Level scales and draws it.
 */
namespace Calleza
{
	public class PlatformParams
	{
		public int PlatformNumber { get; set; }
		public int StartX { get; set; }
		public int StartY { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public string Image { get; set; }
		public PlatformParams ()
		{
		}
	}
}
