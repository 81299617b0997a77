// Stand-in for Microsoft.Xna.Framework.GamerServices.Guide (Xbox gamer services, not in MonoGame):
// EndShowKeyboardInput only, returning the text that the result carries.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		public static string EndShowKeyboardInput(IAsyncResult result)
		{
			return result.AsyncState as string;
		}
	}
}
