// Stands in for Unity's Input System gamepads (UnityEngine.InputSystem, UnityEngine.InputSystem.Controls).
// The host adds pads and sets controls at any time; the input update at the start of each frame
// turns those states into this frame's presses and releases.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        bool held;
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }

        /// <summary>For the host: the control goes down or up; the next frame sees it.</summary>
        public void Set(bool down) => held = down;

        internal void Update()
        {
            wasPressedThisFrame = held && !isPressed;
            wasReleasedThisFrame = !held && isPressed;
            isPressed = held;
        }
    }

    public class DpadControl
    {
        public readonly ButtonControl up = new ButtonControl(), down = new ButtonControl(), left = new ButtonControl(), right = new ButtonControl();
    }

    public class StickControl
    {
        Vector2 value;
        /// <summary>For the host: where the stick stands; (0, 0) lets it go.</summary>
        public void Set(Vector2 position) => value = position;
        public Vector2 ReadUnprocessedValue() => value;
    }
}

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        internal static readonly List<Gamepad> pads = new List<Gamepad>();
        public static IReadOnlyList<Gamepad> all => pads;

        public bool enabled = true;
        public readonly ButtonControl buttonSouth = new ButtonControl(), buttonEast = new ButtonControl(),
            buttonWest = new ButtonControl(), buttonNorth = new ButtonControl(),
            leftShoulder = new ButtonControl(), rightShoulder = new ButtonControl(),
            leftTrigger = new ButtonControl(), rightTrigger = new ButtonControl(),
            leftStickButton = new ButtonControl(), rightStickButton = new ButtonControl(),
            selectButton = new ButtonControl(), startButton = new ButtonControl();
        public readonly DpadControl dpad = new DpadControl();
        public readonly StickControl leftStick = new StickControl(), rightStick = new StickControl();

        /// <summary>For the host: plugs in a new pad at the next index.</summary>
        public static Gamepad Add()
        {
            var pad = new Gamepad();
            pads.Add(pad);
            return pad;
        }

        IEnumerable<ButtonControl> Buttons => new[]
        {
            buttonSouth, buttonEast, buttonWest, buttonNorth, leftShoulder, rightShoulder, leftTrigger, rightTrigger,
            leftStickButton, rightStickButton, selectButton, startButton, dpad.up, dpad.down, dpad.left, dpad.right,
        };

        internal static void UpdateAll()
        {
            foreach (var pad in pads)
            {
                foreach (var button in pad.Buttons) button.Update();
            }
        }
    }
}
