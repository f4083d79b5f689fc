/*
 * Plays an intro slideshow. Each slide sets two images, text and an audio clip that plays 0.4 s
 * later, and stays on screen for a time that grows with its text length. After the last slide,
 * scene "1" is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class IntroSlides : MonoBehaviour
{
    [System.Serializable]
    public class IntroSlide
    {
        public Sprite StaticImage;
        public Sprite ActiveImage;
        public string Text;
        public AudioClip Audio;
    }

    [SerializeField] private float minTimePerSlide = 2.0f;
    [SerializeField] private float timePerCharacter = 0.05f;
    [SerializeField] private IntroSlide[] slides;
    [SerializeField] private Image staticImage;
    [SerializeField] private Image activeImage;
    [SerializeField] private TMP_Text text;
    [SerializeField] private AudioSource audioSource;

    private TimeSince timeSinceSlide = new();
    private int curFrame;

    protected void OnEnable()
    {
        timeSinceSlide = 0.0f;
        // Requires at least one slide.
        SetSlide(slides[0]);
    }

    protected void OnDisable()
    {
        // Cancels audio still pending from SetSlide so it does not play after the component is
        // turned off.
        CancelInvoke("PlayAudioDelayed");
    }

    protected void Update()
    {
        // With the defaults, 60 characters give 2 + 60 × 0.05 = 5 s.
        float timePerSlide = minTimePerSlide + (text.text.Length * timePerCharacter);

        if (timeSinceSlide >= timePerSlide)
        {
            timeSinceSlide = 0.0f;

            curFrame++;

            if (slides.Length > curFrame)
            {
                SetSlide(slides[curFrame]);
            }

            else
            {
                SceneManager.LoadScene("1");
            }
        }
    }

    private void SetSlide(IntroSlide slide)
    {
        staticImage.sprite = slide.StaticImage;
        activeImage.sprite = slide.ActiveImage;
        text.text = slide.Text;
        audioSource.clip = slide.Audio;

        Invoke("PlayAudioDelayed", 0.4f);
    }

    private void PlayAudioDelayed()
    {
        audioSource.Play();
    }
}
