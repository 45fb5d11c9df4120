/*
 * Runs the match flow: on load it hides the players and checkmate banner, starts the intro tween
 * after one second and requests menu music after a tenth of a second. StartGame shows the players,
 * GameOver plays the checkmate sequence, and RestartScene reloads the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameManager : Singleton<GameManager>
{
    public Color[] colors;

    public GameObject[] players;

    public ColorTweener initialTweener;

    public GameObject CHECKMATE;

    public ColorTweener finalFade;

    protected override void Awake()
    {
        base.Awake();
        CHECKMATE.gameObject.SetActive(false);
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetActive(false);
        }

        Invoke("StartSequence", 1f);
        Invoke("PlayMainMenuMusicEvent", .1f);
    }

    void PlayMainMenuMusicEvent()
    {
        EventManager.PlayMainMenuMusic?.Invoke();
    }

    void StartSequence()
    {
        initialTweener.Play();
    }

    public void StartGame()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetActive(true);
        }
    }

    bool gameoverCalled;

    public void GameOver(int winnerID)
    {
        // Later calls return here, so only the first winnerID is ever shown and the sound plays
        // once.
        if (gameoverCalled) return;
        gameoverCalled = true;
        CHECKMATE.gameObject.SetActive(true);

        // Both ends use the winner's color and differ only in alpha, so the banner fades in from
        // transparent; the final fade follows two seconds later.
        Color colorMin = colors[winnerID];
        Color colorMax = colors[winnerID];

        colorMin.a = 0;
        colorMax.a = 1;
        CHECKMATE.GetComponent<ColorTweener>().SetColors(colorMin, colorMax);
        CHECKMATE.GetComponent<ColorTweener>().Play();
        CHECKMATE.GetComponent<ScaleTweener>().Play();
        Invoke("JustEndMe", 2);
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Checkmate_GameOver);
    }

    void JustEndMe()
    {
        finalFade.gameObject.SetActive(true);
        finalFade.Play();
    }

    public void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
