using UnityEngine;

namespace CustomInspectorGeneration
{
    // This class is used to create private copies of the Custom Inspector template.
    // No other purpose
    public class TemplateMarker : ScriptableObject
    {

    }
}
