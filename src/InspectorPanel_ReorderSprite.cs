using System; using System.Collections.Generic; using System.Linq; using System.Text; namespace RDLevelEditor { public class InspectorPanel_ReorderSprite : InspectorPanel
{

}
}
