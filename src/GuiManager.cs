/*
 * Owns the on-screen panels and their animations. It fades a panel to and from black and shows a
 * quote in the first Text among its children. It also shows the game over panel and hides the
 * splash screen. The trigger names used here must exist in the assigned Animator controllers.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiManager : MonoBehaviour
{
    public GameObject FadePanel;
    public GameObject GameOverPanel;
    public GameObject SplashscreenPanel;

    Animator _fadeAnimator;
    Text _inspirationalText;
    Animator _textAnimator;
    Animator _gameOverAnimator;

    // Use this for initialization
    void Awake()
    {
        _inspirationalText = GetComponentInChildren<Text>();
        // FadePanel and GameOverPanel must be assigned before Awake, since their Animators are
        // fetched here.
        _fadeAnimator = FadePanel.GetComponent<Animator>();
        _textAnimator = _inspirationalText.GetComponent<Animator>();
        _gameOverAnimator = GameOverPanel.GetComponent<Animator>();

        if (_textAnimator == null)
        {
            Debug.LogError("TextAnimator not found!");
        }
    }

    public void FadeToBlack(bool toBlack)
    {
        if (toBlack)
            _fadeAnimator.SetTrigger("FadeToBlack");
        else _fadeAnimator.SetTrigger("FadeFromBlack");
    }

    public void ShowInspiration(string quote)
    {
        _inspirationalText.text = quote;
        _textAnimator.SetTrigger("Show");
    }

    public void ShowGameOver()
    {
        // The panel is activated first so its Animator can act on the Show trigger.
        GameOverPanel.SetActive(true);
        _gameOverAnimator.SetTrigger("Show");
    }

    public void StartGame()
    {
        SplashscreenPanel.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
