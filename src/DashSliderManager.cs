using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the dash cooldown filling up; it hides itself once the fill passes the player's dash
/// cooldown.
/// </summary>
public class DashSliderManager : MonoBehaviour
{
    [HideInInspector]
    public Slider slider;
    private bool disableMe = false;
    public bool isDashingOnCD;
    public float timer;

    // Start is called before the first frame update
    void Start()
    {
        slider = GetComponent<Slider>();

        // Cooldown length is read once here, so later changes to dashCooldown don't reach this
        // slider.
        timer = this.GetComponentInParent<S_PlayerController>().dashCooldown;
    }

    // Update is called once per frame
    void Update()
    {
        if (isDashingOnCD)
        {
            slider.value += Time.deltaTime;

            // Slider value counts seconds, so its max value must be at least the cooldown to show
            // the full fill.
            if (slider.value > timer)
            {
                slider.value = 0;
                gameObject.SetActive(false);
            }
        }
    }
}
