/*
 * Polls up to two connected gamepads each frame and raises static events for any listener. Update
 * builds each slot's map from ControllerButton to Input System control on first sight, checks
 * every button against every InputType, and raises ButtonInput for each match. Raw stick values go
 * out through LeftAxisInput or RightAxisInput only when tilted past half range. The getters are
 * public, but button polling needs that slot's map built first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

public class InputManager : Singleton<InputManager>
{
    /// <summary>
    /// One map per gamepad slot, indexed by position in Gamepad.all; the array length of two caps
    /// how many pads are handled.
    /// </summary>
    private Dictionary<ControllerButton, ButtonControl>[] ControllerButtonName = new Dictionary<ControllerButton, ButtonControl>[2];

    public static Action<int, Vector2> LeftAxisInput;
    public static Action<int, Vector2> RightAxisInput;
    public static Action<int, ControllerButton, InputType> ButtonInput;

    private void Start()
    {
        DontDestroyOnLoad(this);
    }

    void Init(int id)
    {
        // Holds references to the controls of the pad at this index when first seen; the map is
        // not rebuilt if devices later change order.
        ControllerButtonName[id] = new Dictionary<ControllerButton, ButtonControl>
        {
            { ControllerButton.ButtonDown, Gamepad.all[id].buttonSouth },
            { ControllerButton.ButtonRight, Gamepad.all[id].buttonEast },
            { ControllerButton.ButtonLeft, Gamepad.all[id].buttonWest },
            { ControllerButton.ButtonUp, Gamepad.all[id].buttonNorth },
            { ControllerButton.ShoulderLeft, Gamepad.all[id].leftShoulder },
            { ControllerButton.ShoulderRight, Gamepad.all[id].rightShoulder },
            { ControllerButton.TriggerLeft, Gamepad.all[id].leftTrigger },
            { ControllerButton.TriggerRight, Gamepad.all[id].rightTrigger },
            { ControllerButton.DPadUp, Gamepad.all[id].dpad.up },
            { ControllerButton.DPadRight, Gamepad.all[id].dpad.right },
            { ControllerButton.DPadLeft, Gamepad.all[id].dpad.left },
            { ControllerButton.DPadDown, Gamepad.all[id].dpad.down },
            { ControllerButton.LStickButton, Gamepad.all[id].leftStickButton },
            { ControllerButton.RStickButton, Gamepad.all[id].rightStickButton },
            { ControllerButton.Select, Gamepad.all[id].selectButton },
            { ControllerButton.Start, Gamepad.all[id].startButton },
        };
    }

    private void Update()
    {
        for (int i = 0; i < Gamepad.all.Count;++i)
        {
            if (Gamepad.all.Count <= i)
                return;
            // Pads at index two or above are never mapped, and polling stops there.
            if (i >= ControllerButtonName.Length)
                return;
            if (ControllerButtonName[i] == null)
                Init(i);

            if (Gamepad.all[i].enabled)
            {
                for (int j = 0; j < (int)ControllerButton.MAX; ++j)
                {
                    for (int k = 0; k < (int)InputType.MAX; ++k)
                    {
                        // On the frame a button goes down both Press and Hold match, so two events
                        // fire; Hold then fires every frame until release.
                        if (GetButtonInput(i, (InputType)k, (ControllerButton)j))
                        {
                            ButtonInput?.Invoke(i, (ControllerButton)j, (InputType)k);
                        }
                    }
                }


                // Unprocessed values skip deadzones; a stick at (0.4, 0.4) has magnitude about
                // 0.57 and fires.
                if (GetLeftAxis(i).magnitude > 0.5f)
                    LeftAxisInput?.Invoke(i, GetLeftAxis(i));

                if (GetRightAxis(i).magnitude > 0.5f)
                    RightAxisInput?.Invoke(i, GetRightAxis(i));
            }
        }
    }

    public bool GetButtonInput(int id, InputType type, ControllerButton key)
    {
        switch (type)
        {
            case InputType.Press:
                // Throws if Init has not run for this id, since the slot is still null.
                return ControllerButtonName[id][key].wasPressedThisFrame;
            case InputType.Hold:
                return ControllerButtonName[id][key].isPressed;
            case InputType.Release:
                return ControllerButtonName[id][key].wasReleasedThisFrame;
            default:
                return false;
        }
    }

    public Vector2 GetLeftAxis(int id)
    {
        return Gamepad.all[id].leftStick.ReadUnprocessedValue();
    }

    public Vector2 GetRightAxis(int id)
    {
        return Gamepad.all[id].rightStick.ReadUnprocessedValue();
    }
}
