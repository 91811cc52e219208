/*
 * Runs a repeating countdown bar: the slider fills with elapsed time up to duration, and its
 * background blinks near the end. On reaching full it restores the background color, asks the
 * GameManager to shuffle one key, plays a sound and starts again from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShuffleSlider : MonoBehaviour
{
    public float duration;
    [HideInInspector] public Slider slider;
    public GameObject sliderBackground;
    private Color sliderBackgroundColor;
    private Color sliderBackgroundBlinkingColor;

    bool isBlinking;

    [SerializeField] private float blinkingFrequency = 0.13f;
    [SerializeField] private float sliderStartToBlinkAt = 10f;
    private float almostEmpty;

    private AudioSource audioSource;


    void Start()
    {
        isBlinking = false;
        slider = this.GetComponent<Slider>();
        slider.maxValue = duration;
        // With duration 60 and the default 10, almostEmpty is 6, so blinking starts once the value
        // passes 54.
        almostEmpty = slider.maxValue / sliderStartToBlinkAt;

        sliderBackgroundBlinkingColor = sliderBackgroundColor = sliderBackground.GetComponent<Image>().color;
        // The blinking color is the background color made fully opaque; Blink alternates by
        // comparing alpha, so the blink is only visible when the original alpha is below 1.
        sliderBackgroundBlinkingColor = new Color(sliderBackgroundBlinkingColor.r, sliderBackgroundBlinkingColor.g, sliderBackgroundBlinkingColor.b, 1);

        audioSource = GetComponent<AudioSource>();

    }


    void Update()
    {
        slider.value += Time.deltaTime;
        if (slider.value > slider.maxValue - almostEmpty && !isBlinking)
        {
            isBlinking = true;
            StartBlinking();
        }

        // Slider clamps value to maxValue, so the added time lands exactly on it and this branch
        // fires.
        if (slider.value == slider.maxValue)
        {
            isBlinking = false;
            // Stops Blink, whose loop never ends on its own.
            StopAllCoroutines();
            sliderBackground.GetComponent<Image>().color = sliderBackgroundColor;
            GameManager.Instance.ShuffleOneKey();
            audioSource.Play();
            slider.value = 0;

        }
    }

    private void StartBlinking()
    {
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        while (true)
        {
            if (sliderBackground.GetComponent<Image>().color.a == sliderBackgroundColor.a)
            {
                sliderBackground.GetComponent<Image>().color = sliderBackgroundBlinkingColor;
            }
            else sliderBackground.GetComponent<Image>().color = sliderBackgroundColor;
            yield return new WaitForSeconds(blinkingFrequency);
        }
    }
}
