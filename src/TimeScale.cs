/*
 * Component that holds a public time scale value; Update does nothing.
 */
using UnityEngine;

public sealed class TimeScale : MonoBehaviour
{
    public float m_timeScale = 1f;
    private void Update()
    {
    }
}
