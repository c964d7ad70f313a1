using UnityEngine;

public class RDRichPresence : MonoBehaviour
{
}
