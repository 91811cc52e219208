/*
 * Persistent singleton running the key-binding game: A–Z and Space are split among bound
 * (keysInUse), available (keysOn) and disabled (keysOff) lists; damage remaps a bound key and
 * disables available ones, healing re-enables them, and Keyboard.Refresh redraws after changes. It
 * also swaps level prefabs, places the player at each spawn point, keeps the last checkpoint and
 * steers the music pitch by the share of available keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The SetKey* helpers add a key to one list and remove it from the other two.
    /// </summary>
    public List<KeyCode> keysInUse = new List<KeyCode>();
    public List<KeyCode> keysOn = new List<KeyCode>();
    public List<KeyCode> keysOff = new List<KeyCode>();
    public int damage = 7;
    public int heal = 2;
    public float damageCooldown = 1;

    public KeyCode jump;
    public KeyCode right;
    public KeyCode left;
    public KeyCode crouch;
    public KeyCode action;
    public KeyCode dash;

    /// <summary>
    /// Invulnerability time left after a hit; Update counts it down and GetDamage does nothing
    /// while it is above zero.
    /// </summary>
    private float _damageCooldown;

    private Keyboard keyboard;
    private ShuffleSlider shuffleSlider;

    [SerializeField]
    private List<GameObject> listOfLevels = new List<GameObject>();
    [SerializeField]
    private int currentLevelIndex;
    [SerializeField]
    private int startLevelIndex;
    private GameObject currentLevelInstance;

    public static GameManager Instance { get; set; }
    public S_PlayerController PlayerController { get; set; }

    private AudioSource audio;
    private float maxKeys;

    [SerializeField] private GameObject slider;

    [SerializeField] private AudioSource music;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this);
        }

        // These look-ups run in Awake, so the Keyboard, ShuffleSlider and player must already be
        // in the loaded scene.
        keyboard = FindObjectOfType<Keyboard>();
        shuffleSlider = FindObjectOfType<ShuffleSlider>();
        PlayerController = FindObjectOfType<S_PlayerController>();
    }

    void Start()
    {
        slider.SetActive(false);
        // keysOn starts with 27 keys (26 letters plus Space) before the six bound keys move to
        // keysInUse.
        for (int i = (int)KeyCode.A; i <= (int)KeyCode.Z; i++)
        {
            keysOn.Add((KeyCode)i);
        }
        keysOn.Add(KeyCode.Space);

        SetKeyInUse(jump);
        SetKeyInUse(right);
        SetKeyInUse(left);
        SetKeyInUse(crouch);
        SetKeyInUse(action);
        SetKeyInUse(dash);

        FullHeal();
        StartLevel(startLevelIndex);

        audio = GetComponent<AudioSource>();
        // Taken after binding, so with six distinct bindings maxKeys is 21.
        maxKeys = keysOn.Count;
    }

    public void GoToNextLevel()
    {
        if (currentLevelIndex < listOfLevels.Count - 1)
        {
            StartLevel(++currentLevelIndex);
        }
        else
        {
            Debug.Log("FINITO IL GIOCO");
            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        }
    }

    public void GoToPreviousLevel()
    {
        if (currentLevelIndex == 0)
        {
            // From the first level it wraps to the last.
            currentLevelIndex = listOfLevels.Count - 1;
            StartLevel(currentLevelIndex);
        }
        else
        {
            StartLevel(--currentLevelIndex);
        }
    }

    private void StartLevel(int levelIndex)
    {
        Destroy(currentLevelInstance);
        currentLevelInstance = Instantiate(listOfLevels[levelIndex]);
        // The slider is activated when level index 5 starts and is hidden again only in Start.
        if (levelIndex == 5) 
        { 
            slider.SetActive(true); 
        }
        // Every level prefab needs an S_SpawnPoint child, whose position also becomes the first
        // checkpoint.
        Vector3 spawnPoint = currentLevelInstance.GetComponentInChildren<S_SpawnPoint>().transform.position;
        PlayerController.transform.position = spawnPoint;

        lastCheckpoint = spawnPoint;
    }

    void Update()
    {
        if(Input.GetKey(jump))
        {
            PlayerController.Jump();
        }
        // Pitch target example: with maxKeys 21, 14 on and 7 off gives 14/21*1.25 + 7/21*0.75 ≈
        // 1.08; all on gives 1.25, all off 0.75.
        music.pitch = Mathf.Lerp(music.pitch, keysOn.Count/maxKeys * 1.25f + keysOff.Count/maxKeys * 0.75f, Time.deltaTime);
        if (_damageCooldown > 0)
        {
            _damageCooldown -= Time.deltaTime;
        }
    }

    // --- KEY MANAGEMENT ---

    

    private void SetKeyInUse(KeyCode keyCode)
    {
        keysInUse.Add(keyCode);
        keysOn.Remove(keyCode);
        keysOff.Remove(keyCode);
    }

    private void SetKeyOn(KeyCode keyCode)
    {
        keysInUse.Remove(keyCode);
        keysOn.Add(keyCode);
        keysOff.Remove(keyCode);
    }

    private void SetKeyOff(KeyCode keyCode)
    {
        keysInUse.Remove(keyCode);
        keysOn.Remove(keyCode);
        keysOff.Add(keyCode);
    }

    /// <summary>
    /// Grows the key up to enlargeSize, then shrinks it and clamps it to exactly 1; yield return 0
    /// waits one frame.
    /// </summary>
    private IEnumerator EnlargeKey(Transform key)
    {
        while (key.localScale.x < keyboard.enlargeSize)
        {
            key.localScale += Vector3.one * Time.deltaTime * keyboard.enlargeSpeed;
            yield return 0;
        }

        while (key.localScale.x > 1)
        {
            key.localScale -= Vector3.one * Time.deltaTime * keyboard.enlargeSpeed;
            if (key.localScale.x < 1)
            { 
                key.localScale = Vector3.one;
            }
            yield return 0;
        }
    }

    public Vector3 lastCheckpoint;

    public void GetDamage()
    {
        // A hit remaps one bound key, then disables up to damage-1 random available keys (6 by
        // default).
        if (_damageCooldown <= 0)
        {
            _damageCooldown = damageCooldown;

            ShuffleOneKey();

            for (int i = 0; i < (damage-1); i++)
            {
                // Game over when keysOn runs empty mid-hit: keys are restored and reshuffled, the
                // player returns to the checkpoint, and running enlarge coroutines are stopped, so
                // key sprites are reset to scale 1.
                if (keysOn.Count == 0)
                {
                    Debug.Log("Game Over");
                    PlayerController.audioSourceDead.Play();
                    this.FullHeal();
                    ShuffleAllKeys();
                    SendToCheckpoint();
                    StopAllCoroutines();
                    foreach (SpriteRenderer keySprite in keyboard.keys)
                    {
                        keySprite.transform.localScale = Vector3.one;
                    }
                    return;
                }

                KeyCode offKey = keysOn[Random.Range(0, keysOn.Count)];
                SetKeyOff(offKey);
            }

            PlayerController.audioSourceDamage.Play();
            keyboard.Refresh();
        }
    }

    public void SendToCheckpoint()
    {
        PlayerController.transform.position = lastCheckpoint;
    }

    public void FullHeal()
    {
        // Random picks only affect the order keys rejoin keysOn; every disabled key comes back.
        while (keysOff.Count > 0)
        {
            KeyCode onKey = keysOff[Random.Range(0, keysOff.Count)];
            SetKeyOn(onKey);
        }

        keyboard.Refresh();
    }

    public void Heal()
    {
        // Re-enables up to heal keys, fewer when keysOff runs out.
        for (int i = 0; i < heal; i++)
        {
            if (keysOff.Count > 0)
            {
                KeyCode onKey = keysOff[Random.Range(0, keysOff.Count)];
                SetKeyOn(onKey);
            }
        }

        keyboard.Refresh();
    }

    public void ShuffleOneKey()
    {
        // Needs a key in both keysInUse and keysOn; an empty list makes the index throw.
        KeyCode keyInUse = keysInUse[Random.Range(0, keysInUse.Count)];
        KeyCode keyOn = keysOn[Random.Range(0, keysOn.Count)];

        SetKeyOn(keyInUse);
        SetKeyInUse(keyOn);

        // Only the first action holding the old key is rebound.
        if (jump == keyInUse) { jump = keyOn; }
        else if (left == keyInUse) { left = keyOn; }
        else if (right == keyInUse) { right = keyOn; }
        else if (crouch == keyInUse) { crouch = keyOn; }
        else if (action == keyInUse) { action = keyOn; }
        else if (dash == keyInUse) { dash = keyOn; }

        keyboard.Refresh();

        shuffleSlider.slider.value = 0;
        StartCoroutine(EnlargeKey(keyboard.GetKeyTransform(keyInUse)));
        StartCoroutine(EnlargeKey(keyboard.GetKeyTransform(keyOn)));
    }

    public void ShuffleAllKeys()
    {
        // Loops over a copy because SetKeyInUse appends to keysInUse; old keys go back to keysOn
        // only after all new ones are drawn, so no action gets a key that was bound before.
        List<KeyCode> oldKeysInUse = new List<KeyCode>(keysInUse);

        foreach (KeyCode keyInUse in oldKeysInUse)
        {
            KeyCode keyOn = keysOn[Random.Range(0, keysOn.Count)];
            SetKeyInUse(keyOn);

            if (jump == keyInUse) { jump = keyOn; }
            else if (left == keyInUse) { left = keyOn; }
            else if (right == keyInUse) { right = keyOn; }
            else if (crouch == keyInUse) { crouch = keyOn; }
            else if (action == keyInUse) { action = keyOn; }
            else if (dash == keyInUse) { dash = keyOn; }
        }

        foreach (KeyCode keyInUse in oldKeysInUse)
        {
            SetKeyOn(keyInUse);
        }

        keyboard.Refresh();

        shuffleSlider.slider.value = 0;
    }
}
