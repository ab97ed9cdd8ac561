// Stand-in: namespaces that the game's files name in a using line and take nothing from
// (Unity's networking and playables modules, Shapes, Lean Touch, NodeCanvas, Ubiquity). Compiled into the game's assembly.
namespace UnityEngine.Networking { }
namespace UnityEngine.Playables { }
namespace Shapes { }
namespace Lean.Touch { }
namespace NodeCanvas.Framework { }
namespace ParadoxNotion.Design { }
namespace Ubiquity.Extensions { }
