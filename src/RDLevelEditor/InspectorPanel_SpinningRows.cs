/*
 * Inspector for spinning rows that keeps the base panel's behavior unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class InspectorPanel_SpinningRows : InspectorPanel
    {
    }
}
