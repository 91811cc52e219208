/*
 * Colours the key sprites by GameManager's three key lists (bound, available, disabled) and
 * exposes each key's Transform for the enlarge animation.
 */
using UnityEngine;

public class Keyboard : MonoBehaviour
{
    public Color inUse;
    public Color on;
    public Color off;
    public SpriteRenderer[] keys;

    public float enlargeSize = 1.3f;
    public float enlargeSpeed = 1;

    void Start()
    {
        // Refresh reads GameManager.Instance, so the manager's Awake must have run before this
        // Start.
        Refresh();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Maps A..Z to 0..25 counting from KeyCode.A, and Space to the last sprite; keys must be
    /// ordered to match.
    /// </summary>
    private int KeyCodeToInt(KeyCode keyCode)
    {
        if (keyCode == KeyCode.Space)
        {
            return keys.Length - 1;
        }
        else
        {
            return (int)keyCode - (int)KeyCode.A;
        }
    }

    /// <summary>
    /// Paints in-use, then on, then off; a key found in more than one list ends with the colour of
    /// the later one.
    /// </summary>
    public void Refresh()
    {
        foreach (KeyCode keyInUse in GameManager.Instance.keysInUse)
        {
            keys[KeyCodeToInt(keyInUse)].color = inUse;
        }

        foreach(KeyCode keyOn in GameManager.Instance.keysOn)
        {
            keys[KeyCodeToInt(keyOn)].color = on;
        }

        foreach (KeyCode keyOff in GameManager.Instance.keysOff)
        {
            keys[KeyCodeToInt(keyOff)].color = off;
        }
    }

    public Transform GetKeyTransform(KeyCode keyCode)
    {
        return keys[KeyCodeToInt(keyCode)].transform;
    }
}
