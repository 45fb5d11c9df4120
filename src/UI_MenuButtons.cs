/*
 * Runs the main menu from player 0's controller. The D-pad moves a selection across three buttons,
 * and ButtonDown either quits on the last entry or starts the play sequence. Starting shows the
 * character panels, versus badge and blur, asks for in-game music, and slides in the final panel
 * two seconds later. EnableInput must be called before any selection is accepted, and once play
 * starts, input is shut off for good.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MenuButtons : MonoBehaviour
{
    public GameObject[] buttons;
    public PositionTweener[] onPlayTweeners;

    [Space(10)]
    public Color inactiveButtonColor;
    public Color[] buttonColors;

    [Header("Final Sequence")]
    public Image blurBackground;
    public PositionTweener finalSequencePanelPostionTweener;
    public PositionTweener[] charactersTweeners;
    public ScaleTweener versusScaleTweener;
    public ColorTweener versusColorTweener;
    public PositionTweener creditsTweener;

    int currentSelectionIndex;

    bool canSelect;
    bool canNeverSelect;

    private void Awake()
    {
        blurBackground.gameObject.SetActive(false);
        // Awake touches exactly two character panels and two buttons, so at least two of each must
        // be assigned.
        charactersTweeners[0].gameObject.SetActive(false);
        charactersTweeners[1].gameObject.SetActive(false);
        versusScaleTweener.gameObject.SetActive(false);

        buttons[0].GetComponent<Image>().color = inactiveButtonColor;
        buttons[1].GetComponent<Image>().color = inactiveButtonColor;
    }

    private void OnEnable()
    {
        InputManager.ButtonInput += OnButtonInput;
    }

    private void OnDisable()
    {
        InputManager.ButtonInput -= OnButtonInput;
    }

    void OnButtonInput(int id, ControllerButton button, InputType type)
    {
        if (canNeverSelect)
            return;

        // Only player 0 drives the menu.
        if (id != 0 || !canSelect)
            return;

        if (type == InputType.Press)
        {
            // Selection moves through entries 0, 1 and 2 with no wraparound. creditsTweener is
            // played with its second argument false when entry 1 is entered and true when entry 1
            // is left in either direction.
            switch (currentSelectionIndex)
            {
                case 0:
                    if (button == ControllerButton.DPadDown)
                    {
                        currentSelectionIndex = 1;
                        WakeButtonAtIndex(currentSelectionIndex);
                        creditsTweener.Play(null, false, TweenLoopTypes.None);
                    }
                    break;
                case 1:
                    if (button == ControllerButton.DPadUp)
                    {
                        currentSelectionIndex = 0;
                        WakeButtonAtIndex(currentSelectionIndex);
                        creditsTweener.Play(null, true, TweenLoopTypes.None);
                    }
                    else if (button == ControllerButton.DPadDown)
                    {
                        currentSelectionIndex = 2;
                        WakeButtonAtIndex(currentSelectionIndex);
                        creditsTweener.Play(null, true, TweenLoopTypes.None);
                    }
                    break;
                case 2:
                    if (button == ControllerButton.DPadUp)
                    {
                        currentSelectionIndex = 1;
                        WakeButtonAtIndex(currentSelectionIndex);
                        creditsTweener.Play(null, false, TweenLoopTypes.None);
                    }
                    break;
            }

            // ButtonDown is checked apart from the D-pad switch; entries 0 and 1 both start play,
            // since only entry 2 is handled differently.
            if (button == ControllerButton.ButtonDown)
            {
                if (currentSelectionIndex == 2)
                {
                    Application.Quit();
                }
                else
                {
                    OnPlayClick();
                }
                PlayButtonSound();
            }
        }
    }

    /// <summary>
    /// Gives the chosen button its color from buttonColors at the same index and the inactive color
    /// to the rest, so buttonColors needs at least as many entries as buttons.
    /// </summary>
    void WakeButtonAtIndex(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<Image>().color = (index == i) ? buttonColors[i] : inactiveButtonColor;
            if (index == i)
            {
                buttons[i].GetComponent<ScaleTweener>().Play();
                buttons[i].GetComponent<Shaker>().Wake();
            }
            else
            {
                buttons[i].GetComponent<ScaleTweener>().ResetTween(true);
            }
        }
    }

    /// <summary>
    /// Resets to entry 0, but only buttons 0 and 1 are recolored, so a third button keeps whatever
    /// color it last had.
    /// </summary>
    public void EnableInput()
    {
        canSelect = true;
        currentSelectionIndex = 0;
        buttons[0].GetComponent<Image>().color = buttonColors[0];
        buttons[1].GetComponent<Image>().color = inactiveButtonColor;
    }

    /// <summary>
    /// canSelect and canNeverSelect both block input, but canNeverSelect is never cleared, so the
    /// menu stays locked after play starts.
    /// </summary>
    void OnPlayClick()
    {
        canSelect = false;
        for (int i = 0; i < onPlayTweeners.Length; i++)
        {
            onPlayTweeners[i].gameObject.SetActive(false);
        }
        StartFinalMenuSequence();
        canNeverSelect = true;
    }

    void StartFinalMenuSequence()
    {
        for (int i = 0; i < charactersTweeners.Length; i++)
        {
            charactersTweeners[i].gameObject.SetActive(true);
            charactersTweeners[i].Play();
        }
        versusColorTweener.gameObject.SetActive(true);
        versusColorTweener.Play();
        versusScaleTweener.Play();
        blurBackground.gameObject.SetActive(true);
        // The method is looked up by name only when the call fires, so renaming
        // EndFinalMenuSequence stops the panel from appearing.
        Invoke("EndFinalMenuSequence", 2);
        EventManager.PlayInGameMusic?.Invoke();
    }

    void EndFinalMenuSequence()
    {
        finalSequencePanelPostionTweener.Play();
    }

    public void PlayButtonSound()
    {
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.UIButton, Vector3.zero);
    }

    public void PlayFightSound()
    {
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.FightVoice, Vector3.zero);
    }
}
