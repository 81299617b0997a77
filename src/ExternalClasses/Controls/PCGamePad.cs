/*
 * Combines the held A, Back and D-pad up/down buttons of every connected game pad into one flag
 * set, so a press on any pad counts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Nuclex.Input;

namespace ExternalClasses.Controls
{
	/// <summary>
	/// Each value is a distinct bit, so several buttons fit in one field.
	/// </summary>
	[Flags]
	public enum PCGamePadButtons
	{
		A = 1,
		Back = 2,
		DPadUp = 4,
		DPadDown = 8
	}

	/// <summary>
	/// Buttons held on any connected game pad.
	/// </summary>
	public struct PCGamePadState
	{
		public PCGamePadButtons Buttons;

		public bool IsButtonDown(PCGamePadButtons button)
		{
			// With a combined mask this is true when any one of its buttons is held.
			return (Buttons & button) != 0;
		}
	}

	public static class PCGamePad
	{
		public static InputManager input;

		public static PCGamePadState AnyPCGamePadGetState()
		{
			var result = new PCGamePadState();
			foreach (PlayerIndex index in Enum.GetValues(typeof(PlayerIndex)))
			{
				var state = GamePad.GetState(index);
				// Disconnected pads are skipped; with none connected the result stays empty and
				// every IsButtonDown is false.
				if (!state.IsConnected) continue;
				if (state.IsButtonDown(Buttons.A)) result.Buttons |= PCGamePadButtons.A;
				if (state.IsButtonDown(Buttons.Back)) result.Buttons |= PCGamePadButtons.Back;
				if (state.IsButtonDown(Buttons.DPadUp)) result.Buttons |= PCGamePadButtons.DPadUp;
				if (state.IsButtonDown(Buttons.DPadDown)) result.Buttons |= PCGamePadButtons.DPadDown;
			}
			return result;
		}
	}
}
