// Namespaces that the scripts import and whose types lie outside this part of the game.
namespace ADOFAI { }
namespace R2 { }
namespace RDEvent { }
namespace RDTools.Collections { }
namespace RDTools.Framework { }
namespace RXGUI { }
namespace RhythmTools { }
namespace SeqParams { }
namespace Velvarex { }
