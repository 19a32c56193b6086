// Stand-in for the InControl input package: the devices and the controls the game's scripts read.
// The host attaches a device and presses its controls; with none attached, ActiveDevice is all released.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        private bool _pressed;
        private int _changedFrame = -1;

        public bool IsPressed { get { return _pressed; } }
        public bool WasPressed { get { return _pressed && _changedFrame == Time.frameCount; } }
        public bool WasReleased { get { return !_pressed && _changedFrame == Time.frameCount; } }

        /// <summary>Host: presses or releases the control from the next frame on.</summary>
        public void SetPressed(bool pressed)
        {
            if (pressed == _pressed) return;
            _pressed = pressed;
            _changedFrame = Time.frameCount + 1;
        }
    }

    public class TwoAxisInputControl
    {
        /// <summary>-1 (left) to 1 (right); the host sets it.</summary>
        public float X;
    }

    public class InputDevice
    {
        public readonly InputControl Action1 = new InputControl();
        public readonly InputControl Action2 = new InputControl();
        public readonly InputControl DPadLeft = new InputControl();
        public readonly InputControl DPadRight = new InputControl();
        public readonly InputControl Command = new InputControl();
        public readonly TwoAxisInputControl LeftStick = new TwoAxisInputControl();

        public bool MenuWasPressed { get { return Command.WasPressed; } }
    }

    public static class InputManager
    {
        private static readonly List<InputDevice> _devices = new List<InputDevice>();
        private static InputDevice _none = new InputDevice();

        public static IList<InputDevice> Devices { get { return _devices.AsReadOnly(); } }

        /// <summary>The device attached last, or one with every control released.</summary>
        public static InputDevice ActiveDevice { get { return _devices.Count > 0 ? _devices[_devices.Count - 1] : _none; } }

        public static void AttachDevice(InputDevice device) { _devices.Add(device); }

        internal static void Reset()
        {
            _devices.Clear();
            _none = new InputDevice();
        }
    }
}
