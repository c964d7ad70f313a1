/*
 * A component holding the WaveType this oneshot wave uses.
 */
using UnityEngine;

public class OneshotWaveManager : MonoBehaviour
{
	public WaveType waveType;
}
