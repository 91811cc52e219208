/*
 * Component with empty Start and Update, adding no behaviour.
 */
using UnityEngine;

public class S_FakeTrueEnding : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
