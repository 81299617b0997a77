// Stand-in for Nuclex.Input.InputManager (third-party input library, not served): an empty class,
// since nothing calls a member of it.
namespace Nuclex.Input
{
	/// <summary>
	/// Empty here, unlike the real Nuclex InputManager, which exposes input devices.
	/// </summary>
	public class InputManager
	{
	}
}
